/*
 * Maps company rows from CompanyDac into Company objects and drives company creation and database
 * setup. Every read method copies the same seven columns into a Company by direct casts. Creating
 * a company takes two stages. InsertCompany adds the row, then stores a connection string built
 * from the new number. CreateNewDatabase then builds the database objects through that connection
 * string and drops the database if any step fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Configuration;

namespace WelmeVex.Platform.Center.Business
{
	public class CompanyBiz : WelmeVex.Platform.Common.BaseBiz
	{
        /// <summary>
        /// This is the only data-access object, shared by every method of this instance; the class
        /// keeps no other state.
        /// </summary>
        private CompanyDac cCompanyDac = new CompanyDac();

        /// <summary>
        /// Joins the numbers into one comma-separated string, e.g. {3, 7} becomes "3,7": each
        /// number gets a trailing comma and the last comma is then removed. An empty array yields
        /// the same empty string that GetCompanies() passes, and a null array throws in the
        /// foreach.
        /// </summary>
        public List<Company> GetCompanies(int[] companyNos)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var no in companyNos)
            {
                sb.AppendFormat("{0},", no);
            }
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            DataTable dt = cCompanyDac.GetCompanies(sb.ToString());
            List<Company> lst = new List<Company>();
            foreach(DataRow dr in dt.Rows)
            {
                // Direct casts require each column to be present and non-null; a DBNull value
                // throws InvalidCastException instead of producing a default.
                lst.Add(new Company() { CompanyNo = (int)dr["CompanyNo"]
                , RegUserNo = (int)dr["RegUserNo"]
                , CreationDate = (DateTime)dr["CreationDate"]
                , ConnectionString = (string)dr["ConnectionString"]
                , Name = (string)dr["Name"]
                , Domain = (string)dr["Domain"]
                , State = (int)dr["State"]});
            }
            return new List<Company>(lst);
        }

        public List<Company> GetCompanies()
        {
            DataTable dt = cCompanyDac.GetCompanies("");
            List<Company> lst = new List<Company>();
            foreach (DataRow dr in dt.Rows)
            {
                lst.Add(new Company()
                {
                    CompanyNo = (int)dr["CompanyNo"]
                    ,
                    RegUserNo = (int)dr["RegUserNo"]
                    ,
                    CreationDate = (DateTime)dr["CreationDate"]
                    ,
                    ConnectionString = (string)dr["ConnectionString"]
                    ,
                    Name = (string)dr["Name"]
                    ,
                    Domain = (string)dr["Domain"]
                    ,
                    State = (int)dr["State"]
                });
            }
            return new List<Company>(lst);
        }

        /// <summary>
        /// Returns null when the data layer finds no row, so callers must check before reading
        /// properties.
        /// </summary>
        public Company GetCompany(int companyNo)
        {
            DataRow dr = cCompanyDac.GetCompany(companyNo);
            if (dr == null)
                return null;
            return new Company()
            {
                CompanyNo = (int)dr["CompanyNo"]
                ,
                RegUserNo = (int)dr["RegUserNo"]
                ,
                CreationDate = (DateTime)dr["CreationDate"]
                ,
                ConnectionString = (string)dr["ConnectionString"]
                ,
                Name = (string)dr["Name"]
                ,
                Domain = (string)dr["Domain"]
                ,
                State = (int)dr["State"]
            };
        }

        public Company GetCompanyByDomain(string domain)
        {
            DataRow dr = cCompanyDac.GetCompanyByDomain(domain);
            if (dr == null)
                return null;
            return new Company()
            {
                CompanyNo = (int)dr["CompanyNo"]
                ,
                RegUserNo = (int)dr["RegUserNo"]
                ,
                CreationDate = (DateTime)dr["CreationDate"]
                ,
                ConnectionString = (string)dr["ConnectionString"]
                ,
                Name = (string)dr["Name"]
                ,
                Domain = (string)dr["Domain"]
                ,
                State = (int)dr["State"]
            };
        }

        public List<Company> GetCompaniesByUserNo(int userNo)
        {
            DataTable dt = cCompanyDac.GetCompaniesByUserNo(userNo);
            List<Company> lst = new List<Company>();
            foreach (DataRow dr in dt.Rows)
            {
                // RegUserNo comes from the userNo argument, not from the row, so it always equals
                // the number queried.
                lst.Add(new Company()
                {
                    CompanyNo = (int)dr["CompanyNo"]
                    ,
                    RegUserNo = userNo
                    ,
                    CreationDate = (DateTime)dr["CreationDate"]
                    ,
                    ConnectionString = (string)dr["ConnectionString"]
                    ,
                    Name = (string)dr["Name"]
                    ,
                    Domain = (string)dr["Domain"]
                    ,
                    State = (int)dr["State"]
                });
            }
            return new List<Company>(lst);
        }

        /// <summary>
        /// Returns the new company number, or 0 on failure. The passed company's ConnectionString
        /// is ignored and not updated, so a caller that needs it must reload the company, e.g. with
        /// GetCompany.
        /// </summary>
        public int InsertCompany(Company company)
        {
            // The row is inserted with an empty connection string because the real string is built
            // from the number this insert generates; a result of 0 means nothing was inserted.
            int companyNo = cCompanyDac.InsertCompany(company.RegUserNo, company.CreationDate, "", company.Name, company.Domain, company.State);
            if (companyNo == 0)
                return 0;

            // The configured template receives the company number as argument {0}; for number 42,
            // 42 is substituted wherever the template has {0}.
            string connectionString = string.Format(ConnectionStrings.WelmeVex_NewCompany, companyNo);
            if (cCompanyDac.UpdateCompany_ConnectionString(companyNo, connectionString))
                return companyNo;
            else
            {
                // Deleting the row keeps a company without a connection string from remaining, and
                // the 0 return then matches the insert-failure case.
                cCompanyDac.DeleteCompany(companyNo);
                return 0;
            }
        }

        public bool UpdateCompany_Name(int companyNo, string name)
        {
            return cCompanyDac.UpdateCompany_Name(companyNo, name);
        }

        public bool DeleteCompany(int companyNo)
        {
            return cCompanyDac.DeleteCompany(companyNo);
        }

        /// <summary>
        /// Needs CompanyNo and ConnectionString set, so the Company should be reloaded after
        /// InsertCompany. Steps run in this order and stop at the first failure. Once the database
        /// exists, a later failure drops it, though the drop's own result is ignored. If creating
        /// the database itself fails, the method returns false without cleanup.
        /// </summary>
        public bool CreateNewDatabase(Company company)
        {
            if (!cCompanyDac.CreateNewDatabase(company.CompanyNo))
                return false;

            if (!cCompanyDac.CreateTables(company.ConnectionString))
            {
                cCompanyDac.DeleteDatabase(company.CompanyNo);
                return false;
            }

            if (!cCompanyDac.CreateFunctions(company.ConnectionString))
            {
                cCompanyDac.DeleteDatabase(company.CompanyNo);
                return false;
            }

            if (!cCompanyDac.CreateViews(company.ConnectionString))
            {
                cCompanyDac.DeleteDatabase(company.CompanyNo);
                return false;
            }

            if (!cCompanyDac.CreateProcedures(company.ConnectionString))
            {
                cCompanyDac.DeleteDatabase(company.CompanyNo);
                return false;
            }

            if (!cCompanyDac.InsertDefaultData(company.ConnectionString))
            {
                cCompanyDac.DeleteDatabase(company.CompanyNo);
                return false;
            }

            return true;
        }

        public bool DeleteDatabase(Company company)
        {
            return cCompanyDac.DeleteDatabase(company.CompanyNo);
        }
    }
}

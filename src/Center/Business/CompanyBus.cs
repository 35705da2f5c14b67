/*
 * Looks up single company or user values through CompanyDac and returns them as strings. Any
 * exception, including a lookup that returns no rows, becomes an empty string. InsertUser passes
 * its arguments straight to the data layer.
 */
using System;
using System.Data;
using WelmeVex.Platform.Center.DataAccess;

namespace WelmeVex.Platform.Center.Business
{
    public class CompanyBus : WelmeVex.Platform.Common.BaseBiz
    {
        private CompanyDac companyDac = new CompanyDac();

        public string GetConnectionStringByUserNo(int userNo)
        {

            try
            {
                DataTable dt = companyDac.GetCompanyByUserNo(userNo);
                // Only the first row is read, and any further rows are ignored.
                return dt.Rows[0]["ConnectionString"].ToString();
            }
            catch
            {
                return "";
            }
        }

        public string GetDoaminByUserNo(int userNo)
        {
            try
            {
                DataTable dt = companyDac.GetCompanyByUserNo(userNo);

                return dt.Rows[0]["Domain"].ToString();
            }
            catch
            {
                return "";
            }
        }
        public string GetNameByUserNo(int userNo)
        {
            try
            {
                DataTable dt = companyDac.GetCompanyByUserNo(userNo);

                return dt.Rows[0]["Name"].ToString();
            }
            catch
            {
                return "";
            }
        }

        public string GetUserName(int userNo, string UserID)
        {
            try
            {
                DataTable dt = companyDac.GetUser(userNo, UserID);

                // Joins first and last name with one space, so "A" and "B" give "A B". A DBNull
                // column prints as empty text, which leaves a leading or trailing space.
                return String.Format("{0} {1}", dt.Rows[0]["FirstName"].ToString(), dt.Rows[0]["LastName"].ToString());
            }
            catch
            {
                return "";
            }
        }

        public bool InsertUser(string connectionString, int modUserNo, string userId, string pass, string name, string nameEn, string email, string cellPhone)
        {
            return companyDac.InsertUser(connectionString, modUserNo, userId, pass, name, nameEn, email, cellPhone);
        }
    }
}

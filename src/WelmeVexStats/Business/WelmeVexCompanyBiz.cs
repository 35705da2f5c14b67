/*
 * Reads per-company license figures from the LicenseCompanies table of the WelmeVex_Center SQL
 * Server database, opening a short-lived connection for each call instead of going through
 * SqlHelper. Each method returns 0 when the company row is missing, the column is NULL or empty,
 * the value is not numeric, or any error occurs; errors are logged, never thrown.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using WelmeVex.Platform;
using WelmeVex.Platform.Logging;

namespace WelmeVex.Platform.WelmeVexStats.Business
{
    public class WelmeVexCompanyBiz
    {
        /// <summary>
        /// Returns column f7 for the company as an int, e.g. "120" gives 120. A missing row makes
        /// ExecuteScalar return null, which leaves count at 0.
        /// </summary>
        public int WelmeVexTotalUserCount(string companyNo)
        {
            string connectionString = Configuration.ConnectionStrings.WelmeVex_Center;

            int count = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    conn.Open();

                    string query = "select f7 from LicenseCompanies where CompanyNo = @CompanyNo";
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@CompanyNo", companyNo);

                        object userCount = cmd.ExecuteScalar();
                        if (userCount != null && DBNull.Value != userCount && userCount.ToString() != "")
                        {
                            count = Convert.ToInt32(userCount);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }

            return count;
        }

        /// <summary>
        /// Returns column f11 for the company. isnull already turns a SQL NULL into 0 inside the
        /// query, so only a missing row or a failure reaches the fallback of 0.
        /// </summary>
        public int WelmeVexTotal_LocationsCount(string companyNo)
        {
            int count = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(Configuration.ConnectionStrings.WelmeVex_Center))
                {
                    conn.Open();

                    string query = "select isnull(f11,0) as f11 from LicenseCompanies where CompanyNo = @CompanyNo";
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@CompanyNo", companyNo);

                        object result = cmd.ExecuteScalar();
                        if (result != null && DBNull.Value != result && result.ToString() != "")
                        {
                            count = Convert.ToInt32(result);
                        }
                    }

                    // Closing and disposing here happens before the using block ends, and the
                    // using block disposes the connection again.
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }

            return count;
        }
    }
}

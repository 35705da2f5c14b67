/*
 * Chooses one connection string when an instance is built and hands it out through
 * GetSqlConnectionString. A single-site build uses the configured company string; otherwise the
 * current user's company number picks a string through ConnectionStrings.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Configuration;

namespace WelmeVex.Platform.Common
{
    public class BaseDac
    {
        string mSqlConnectionString = "";
        public BaseDac()
        {
            if (AppSettings.BuildSingleSite)
            {
                mSqlConnectionString = ConnectionStrings.WelmeVex_Company;
            }
            else
            {
                int companyNo = UserInfoHelper.GetCurrent().CompanyNo;
                if (companyNo <= 0) // 일부 아이또는 시스템 처리시 Current의 CompanyNo값이 없으므로 기본으로 지정함.
                {
                    // Example: a CompanyNo of 0 or -5 both resolve to company 1's connection
                    // string.
                    companyNo = 1;
                }
                mSqlConnectionString = ConnectionStrings.GetConnectionStringOfCompany(companyNo);
            }
        }
        public string GetSqlConnectionString()
        {
            return mSqlConnectionString;
        }
    }
}

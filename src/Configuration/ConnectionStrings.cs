/*
 * Holds process-wide connection strings read at start-up and resolves per-company strings on
 * demand. Configured entries are passed through Utility.Encryption.AesDecrypt when a SecurityKey
 * entry is set. Company strings come from the GetCompany stored procedure on the central database
 * and are cached by company number, so WelmeVex_Center must be built before the first lookup.
 */
using WelmeVex.Platform.Data;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Concurrent;
using System.Data;

namespace WelmeVex.Platform.Configuration
{
    public class ConnectionStrings
    {
        public static string WelmeVex_Center { get; private set; } // 중앙 데이터베이스에 대한 Connection String.
        public static string WelmeVex_Company { get; private set; } // 특정 회사 데이터베이스에 대한 Connection String.
        public static string WelmeVex_NewCompany { get; private set; } // 신규 회사 생성시 데이터베이스에 대한 Connection String.
        public static string WelmeVex_MailCenter { get; private set; } // 크루 메일센터 데이터베이스에 대한 Connection String.
        public static string WelmeVex_NotificationService { get; private set; } // 통보(알림) 서비스 데이터베이스에 대한 Connection String.
        public static string ERP_Connection { get; private set; } // Erp 연동
        public static string SecurityKey { get; private set; } // 암호화 키

        /// <summary>
        /// If resolving an entry throws, for example when decryption fails, the start stops with
        /// an error that names the entry.
        /// </summary>
        public static void Build(IConfigurationRoot configuration)
        {
            // WelmeVex_Center is resolved first; the other entries follow in order, and the first
            // failure stops Build, leaving the later properties unset.
            try { WelmeVex_Center = ConnectionString_Security(configuration["ConnectionStrings:WelmeVex_Center"], configuration); } catch (Exception e) { throw new InvalidOperationException("ConnectionStrings:WelmeVex_Center could not be read with the SecurityKey.", e); }
            try { WelmeVex_Company = ConnectionString_Security(configuration["ConnectionStrings:WelmeVex_Company"], configuration); } catch (Exception e) { throw new InvalidOperationException("ConnectionStrings:WelmeVex_Company could not be read with the SecurityKey.", e); }
            try { WelmeVex_NewCompany = ConnectionString_Security(configuration["ConnectionStrings:WelmeVex_NewCompany"], configuration); } catch (Exception e) { throw new InvalidOperationException("ConnectionStrings:WelmeVex_NewCompany could not be read with the SecurityKey.", e); }
            try { WelmeVex_MailCenter = ConnectionString_Security(configuration["ConnectionStrings:WelmeVex_MailCenter"], configuration); } catch (Exception e) { throw new InvalidOperationException("ConnectionStrings:WelmeVex_MailCenter could not be read with the SecurityKey.", e); }
            try { WelmeVex_NotificationService = ConnectionString_Security(configuration["ConnectionStrings:WelmeVex_NotificationService"], configuration); } catch (Exception e) { throw new InvalidOperationException("ConnectionStrings:WelmeVex_NotificationService could not be read with the SecurityKey.", e); }
            try { ERP_Connection = ConnectionString_Security(configuration["ConnectionStrings:ERP_Connection"], configuration); } catch (Exception e) { throw new InvalidOperationException("ConnectionStrings:ERP_Connection could not be read with the SecurityKey.", e); }
        }
        /// <summary>
        /// Re-reads SecurityKey on every call. With a key, the value is decrypted with it; with a
        /// missing or empty key, the configured text is returned unchanged, so plain connection
        /// strings also work.
        /// </summary>
        public static string ConnectionString_Security(string ConnectionStrings, IConfigurationRoot configuration)
        {
            // A failure while reading the key is swallowed, and the previous SecurityKey value is
            // kept.
            try { SecurityKey = configuration["ConnectionStrings:SecurityKey"] == null ? "" : configuration["ConnectionStrings:SecurityKey"]; } catch (Exception e) { } // 연결 문자열 암호화 키.
            if (SecurityKey != "")
            {
                return Utility.Encryption.AesDecrypt(SecurityKey, ConnectionStrings);
            }
            else { return ConnectionStrings; }
        }
        /// <summary>
        /// Maps company numbers to connection strings for the life of the process; nothing here
        /// removes entries, so a changed company string needs a restart to take effect.
        /// </summary>
        private static ConcurrentDictionary<int, string> mDicOfConnectionStrings = new ConcurrentDictionary<int, string>();
        public static string GetConnectionStringOfCompany(int companyNo)
        {
            // Two threads missing the same key can both query the database; the later write to the
            // dictionary wins.
            if (!mDicOfConnectionStrings.ContainsKey(companyNo)) // 회사번호로 Connection String을 조회합니다.
            {
                SqlHelper sqlHelper = new SqlHelper(WelmeVex_Center);
                sqlHelper.SetCommand("GetCompany", CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@CompanyNo", companyNo);
                var dataRow = sqlHelper.ExecuteForDataRow();
                sqlHelper.CloseConnection();
                // An unknown company yields no row and is not cached, so every later call queries
                // again and ends with an empty string.
                if (dataRow != null)
                {
                    var connectionString = (string)dataRow["ConnectionString"];
                    mDicOfConnectionStrings[companyNo] = connectionString;
                    return connectionString;
                }
            }
            if (mDicOfConnectionStrings.ContainsKey(companyNo))
            {
                return mDicOfConnectionStrings[companyNo];
            }
            // An empty string means no company matched; BaseDac then holds an empty connection
            // string.
            return "";
        }
    }
}

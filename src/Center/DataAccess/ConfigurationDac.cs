/*
 * Reads, inserts and updates key/value configuration entries through three Center_ procedures on
 * BaseDac's connection string. Every method opens a SqlHelper, sends the modifying user and time
 * with the key, executes once and closes.
 */
using System;
using System.Data;

using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class ConfigurationDac : BaseDac
    {
        /// <summary>
        /// The procedure receives defaultValue together with the key, so Center_GetConfiguration
        /// decides what row comes back for a missing key.
        /// </summary>
        public DataRow GetConfiguration(int modUserNo, DateTime modDate, string key, string defaultValue)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

            oSqlHelper.SetCommand("Center_GetConfiguration", CommandType.StoredProcedure);

            oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            oSqlHelper.AddParamWithValue("@ModDate", modDate);
            oSqlHelper.AddParamWithValue("@Key", key);
            oSqlHelper.AddParamWithValue("@DefaultValue", defaultValue);

            DataRow oResult = oSqlHelper.ExecuteForDataRow();

            oSqlHelper.CloseConnection();

            return oResult;
        }

        public int InsertConfiguration(int modUserNo, DateTime modDate, string key, string value)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

            oSqlHelper.SetCommand("Center_InsertConfiguration", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@Key", key);
			oSqlHelper.AddParamWithValue("@Value", value);

			object oResult = oSqlHelper.ExecuteForScalar();

			oSqlHelper.CloseConnection();

			// A null scalar maps to 0. A non-null result must be a boxed int, since the cast
			// unboxes and throws for any other type.
			if (oResult == null)
			{
				return 0;
			}
			else
			{
				return (int)oResult;
			}
        }

        public bool UpdateConfiguration(int modUserNo, DateTime modDate, string key, string value)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateConfiguration", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@Key", key);
			oSqlHelper.AddParamWithValue("@Value", value);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			// A count of 0 means false; every other value, -1 included, means true.
			return oResult != 0;
        }
    }
}

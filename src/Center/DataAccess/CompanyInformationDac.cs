/*
 * Reads, inserts and updates company-wide key/value entries through three Center_ procedures,
 * using the connection string from BaseDac.GetSqlConnectionString. Each method opens its own
 * SqlHelper, binds the modifying user and time along with the key, runs once and closes the
 * connection.
 */
using System;
using System.Data;

using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class CompanyInformationDac : BaseDac
    {
        /// <summary>
        /// defaultValue is passed to the procedure with the key, so Center_GetCompanyInformation
        /// decides what comes back for a key it does not hold.
        /// </summary>
        public DataRow GetCompanyInformation(int modUserNo, DateTime modDate, string key, string defaultValue)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

            oSqlHelper.SetCommand("Center_GetCompanyInformation", CommandType.StoredProcedure);

            oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            oSqlHelper.AddParamWithValue("@ModDate", modDate);
            oSqlHelper.AddParamWithValue("@Key", key);
            oSqlHelper.AddParamWithValue("@DefaultValue", defaultValue);

            DataRow oResult = oSqlHelper.ExecuteForDataRow();

            oSqlHelper.CloseConnection();

            return oResult;
        }

        public int InsertCompanyInformation(int modUserNo, DateTime modDate, string key, string value)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

            oSqlHelper.SetCommand("Center_InsertCompanyInformation", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@Key", key);
			oSqlHelper.AddParamWithValue("@Value", value);

			object oResult = oSqlHelper.ExecuteForScalar();

			oSqlHelper.CloseConnection();

			// A null scalar becomes 0. Any other result must be a boxed int, or the unboxing cast
			// throws InvalidCastException.
			if (oResult == null)
			{
				return 0;
			}
			else
			{
				return (int)oResult;
			}
        }

        public bool UpdateCompanyInformation(int modUserNo, DateTime modDate, string key, string value)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateCompanyInformation", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@Key", key);
			oSqlHelper.AddParamWithValue("@Value", value);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			// Any nonzero count, -1 included, is reported as success; only 0 gives false.
			return oResult != 0;
        }
    }
}

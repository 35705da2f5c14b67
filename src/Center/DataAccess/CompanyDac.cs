/*
 * Looks up companies in the central registry and builds each company's own database. Registry
 * methods open a SqlHelper on ConnectionStrings.WelmeVex_Center, set one command, bind parameters,
 * execute, close the connection and return the DataTable, DataRow, scalar or row-count result.
 * Provisioning first runs CREATE DATABASE on the center connection, with the name built from the
 * company number. It then runs every script file under one subfolder of FolderPaths.WebRootPath
 * against a connection string the caller supplies. AppSettings.DataBaseType picks the SQL Server
 * or the PostgreSQL script tree. No state carries between calls: each method that touches a
 * database builds and closes its own SqlHelper.
 */
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using System;
using System.Data;
using System.Security.Cryptography;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class CompanyDac 
    {
        /// <summary>
        /// companyNos travels as a single string, so the GetCompanies procedure decides how several
        /// numbers are encoded in it.
        /// </summary>
        public DataTable GetCompanies(string companyNos)
        {
			SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("GetCompanies", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@CompanyNos", companyNos);

			DataTable oResult = oSqlHelper.ExecuteForDataTable();

			oSqlHelper.CloseConnection();

			return oResult;
		}

		public DataRow GetCompany(int companyNo)
        {
            SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

            oSqlHelper.SetCommand("GetCompany", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@CompanyNo", companyNo);

			DataRow oResult = oSqlHelper.ExecuteForDataRow();

			oSqlHelper.CloseConnection();

			return oResult;
		}

		public DataRow GetCompanyByDomain(string domain)
        {
			// Only the literal text ":8080" is removed, wherever it appears, so "host:8080" is
			// looked up as "host" while any other port stays in the key. A null domain throws
			// NullReferenceException before any database work starts.
			domain = domain.Replace(":8080", "");

			SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("GetCompanyByDomain", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@Domain", domain);

			DataRow oResult = oSqlHelper.ExecuteForDataRow();

			oSqlHelper.CloseConnection();

			return oResult;
		}

		/// <summary>
		/// Runs on the center connection and returns every row the GetCompaniesByUserNo procedure
		/// yields for the user number.
		/// </summary>
		public DataTable GetCompaniesByUserNo(int userNo)
		{
			SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("GetCompaniesByUserNo", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@UserNo", userNo);

			DataTable oResult = oSqlHelper.ExecuteForDataTable();

			oSqlHelper.CloseConnection();

			return oResult;
		}

		/// <summary>
		/// The company database's connection string is stored in the center registry together with
		/// name, domain and state, and the procedure's scalar is returned as an int.
		/// </summary>
		public int InsertCompany(int regUserNo, DateTime creationDate, string connectionString, string name, string domain, int state)
		{
			SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("InsertCompany", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@RegUserNo", regUserNo);
			oSqlHelper.AddParamWithValue("@CreationDate", creationDate);
			oSqlHelper.AddParamWithValue("@ConnectionString", connectionString);
			oSqlHelper.AddParamWithValue("@Name", name);
			oSqlHelper.AddParamWithValue("@Domain", domain);
			oSqlHelper.AddParamWithValue("@State", state);

			object oResult = oSqlHelper.ExecuteForScalar();

			oSqlHelper.CloseConnection();

			// A null scalar becomes 0. Any other result must be a boxed int, because the cast in
			// the else branch unboxes and throws InvalidCastException for types such as long or
			// decimal.
			if (oResult == null)
			{
				return 0;
			}
			else
			{
				return (int)oResult;
			}
		}

        public bool UpdateCompany_Name(int companyNo, string name)
        {
            SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("UpdateCompany_Name", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@CompanyNo", companyNo);
			oSqlHelper.AddParamWithValue("@Name", name);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			// A count of 0 gives false, and any other value, -1 included, gives true. The later
			// update and delete methods follow the same rule.
			return oResult != 0;
        }

        /// <summary>
        /// Only the stored connection string is rewritten; this call runs no statement against the
        /// company database itself.
        /// </summary>
        public bool UpdateCompany_ConnectionString(int companyNo, string connectionString)
        {
            SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("UpdateCompany_ConnectionString", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@CompanyNo", companyNo);
			oSqlHelper.AddParamWithValue("@ConnectionString", connectionString);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

        /// <summary>
        /// Runs only the DeleteCompany procedure on the center connection.
        /// </summary>
        public bool DeleteCompany(int companyNo)
        {
            SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("DeleteCompany", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@CompanyNo", companyNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

		/// <summary>
		/// The company number is an int, so only digits reach the generated database name and file
		/// names.
		/// </summary>
		public bool CreateNewDatabase(int companyNo)
		{
			string sCommandText = string.Empty;

			// Any DataBaseType other than exactly "MSSQL" (the comparison is case-sensitive) takes
			// the PostgreSQL branch.
			if(AppSettings.DataBaseType == "MSSQL")
            {
				// {0} is the company number and {1} the data file folder; for company 12 the files
				// become WelmeVex_Company_12.mdf and WelmeVex_Company_12_Log.ldf in that folder.
				sCommandText = string.Format("\r\n                CREATE DATABASE WelmeVex_Company_{0} ON (\r\n                    NAME = 'WelmeVex_Company_{0}',\r\n                    FILENAME = '{1}\\WelmeVex_Company_{0}.mdf',\r\n                    SIZE = 4MB,\r\n                    MAXSIZE = 'UNLIMITED',\r\n                    FILEGROWTH = 1MB\r\n                )\r\n                LOG ON (\r\n                    NAME = 'WelmeVex_Company_{0}_Log',\r\n                    FILENAME = '{1}\\WelmeVex_Company_{0}_Log.ldf',\r\n                    SIZE = 1MB,\r\n                    MAXSIZE = 'UNLIMITED',\r\n                    FILEGROWTH = 10%\r\n                )", companyNo, AppSettings.NewDatabaseFilePath);
			}
            else
            {
				// PostgreSQL folds unquoted names to lower case, so the database is
				// welmevex_company_12 for company 12; connection strings for the new database must
				// use that spelling.
				sCommandText = string.Format("CREATE DATABASE welmevex_company_{0}\r\n                    WITH OWNER = postgres\r\n                            ENCODING = 'UTF8'\r\n                            TABLESPACE = pg_default\r\n                            LC_COLLATE = 'en_US.UTF-8'\r\n                            LC_CTYPE = 'en_US.UTF-8'\r\n                            CONNECTION LIMIT = -1;", companyNo);
			}

			// The statement runs on the center connection, so that login needs permission to
			// create databases.
			SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand(sCommandText, CommandType.Text);

			oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			// true is returned once ExecuteQuery comes back; its count is not inspected.
			return true;
		}

		/// <summary>
		/// Turns each CRLF pair into Environment.NewLine, which leaves the text unchanged on
		/// Windows and gives LF on Linux. A lone CR or LF is left as it is, and a null argument
		/// throws.
		/// </summary>
		public string retrun_NewLine(string queries)
        {
			return queries.Replace("\r\n", Environment.NewLine);
		}

		/// <summary>
		/// Each file under the Tables folder, subfolders included, is sent as one command to the
		/// given connection. A file must therefore hold text the server accepts as a single batch;
		/// a GO separator, for example, belongs to client tools and is not understood by SQL
		/// Server.
		/// </summary>
		public bool CreateTables(string connectionString)
		{
			SqlHelper oSqlHelper = new SqlHelper(connectionString);

			string query = "";
			string sFolderPath = string.Empty;
			// The two script trees differ only in their root folder: _Queries for SQL Server and
			// _Queries_PG for any other setting.
			if (AppSettings.DataBaseType == "MSSQL")
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries/Tables";
			}
			else
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries_PG/Tables";
			}
			// Directory.GetFiles guarantees no order, so a script must not rely on another file in
			// the same folder having run first. A missing folder throws
			// DirectoryNotFoundException; an empty folder runs nothing and the method still
			// returns true.
			foreach (string newFIle in System.IO.Directory.GetFiles(sFolderPath, "*", System.IO.SearchOption.AllDirectories))
			{
				using (System.IO.FileStream sr = System.IO.File.Open(newFIle, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					using (System.IO.StreamReader sReader = new System.IO.StreamReader(sr))
					{
						query = sReader.ReadToEnd();
						
						// One SqlHelper serves every file, with SetCommand replacing the text each
						// time until CloseConnection at the end.
						oSqlHelper.SetCommand(retrun_NewLine(query), CommandType.Text);
						
						oSqlHelper.ExecuteQuery();
					}
				}
			}

			oSqlHelper.CloseConnection();
			
			return true;
		}
		/// <summary>
		/// Same loop as CreateTables, over the Functions subfolder.
		/// </summary>
		public bool CreateFunctions(string connectionString)
		{
			SqlHelper oSqlHelper = new SqlHelper(connectionString);

			string query = "";
			string sFolderPath = string.Empty;
			if (AppSettings.DataBaseType == "MSSQL")
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries/Functions";
			}
			else
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries_PG/Functions";
			}
			foreach (string newFIle in System.IO.Directory.GetFiles(sFolderPath, "*", System.IO.SearchOption.AllDirectories))
			{
				using (System.IO.FileStream sr = System.IO.File.Open(newFIle, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					using (System.IO.StreamReader sReader = new System.IO.StreamReader(sr))
					{
						query = sReader.ReadToEnd();

						oSqlHelper.SetCommand(retrun_NewLine(query), CommandType.Text);
						oSqlHelper.ExecuteQuery();
					}
				}
			}

			oSqlHelper.CloseConnection();

			return true;
		}
		/// <summary>
		/// Same loop as CreateTables, over the Procedures subfolder.
		/// </summary>
		public bool CreateProcedures(string connectionString)
        {
			SqlHelper oSqlHelper = new SqlHelper(connectionString);

			string query = "";
			string sFolderPath = string.Empty;
			if (AppSettings.DataBaseType == "MSSQL")
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries/Procedures";
			}
			else
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries_PG/Procedures";
			}
			foreach (string newFIle in System.IO.Directory.GetFiles(sFolderPath, "*", System.IO.SearchOption.AllDirectories))
			{
				using (System.IO.FileStream sr = System.IO.File.Open(newFIle, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					using (System.IO.StreamReader sReader = new System.IO.StreamReader(sr))
					{
						query = sReader.ReadToEnd();

						oSqlHelper.SetCommand(retrun_NewLine(query), CommandType.Text);
						oSqlHelper.ExecuteQuery();
					}
				}
			}

			oSqlHelper.CloseConnection();

			return true;
		}
		/// <summary>
		/// Same loop over the Views subfolder. A view can only be created once the tables it
		/// selects from exist in the target database.
		/// </summary>
		public bool CreateViews(string connectionString)
        {
			SqlHelper oSqlHelper = new SqlHelper(connectionString);

			string query = "";
			string sFolderPath = string.Empty;
			if (AppSettings.DataBaseType == "MSSQL")
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries/Views";
			}
			else
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries_PG/Views";
			}
			foreach (string newFIle in System.IO.Directory.GetFiles(sFolderPath, "*", System.IO.SearchOption.AllDirectories))
			{
				using (System.IO.FileStream sr = System.IO.File.Open(newFIle, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					using (System.IO.StreamReader sReader = new System.IO.StreamReader(sr))
					{
						query = sReader.ReadToEnd();

						oSqlHelper.SetCommand(retrun_NewLine(query), CommandType.Text);
						oSqlHelper.ExecuteQuery();
					}
				}
			}

			oSqlHelper.CloseConnection();

			return true;
		}
		/// <summary>
		/// Same loop over the DefaultData subfolder. The inserts need their tables to exist in the
		/// target database.
		/// </summary>
		public bool InsertDefaultData(string connectionString)
		{
			SqlHelper oSqlHelper = new SqlHelper(connectionString);

			string query = "";
			string sFolderPath = string.Empty;
			if (AppSettings.DataBaseType == "MSSQL")
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries/DefaultData";
			}
			else
			{
				sFolderPath = $"{FolderPaths.WebRootPath}/_Queries_PG/DefaultData";
			}
			foreach (string newFIle in System.IO.Directory.GetFiles(sFolderPath, "*", System.IO.SearchOption.AllDirectories))
			{
				using (System.IO.FileStream sr = System.IO.File.Open(newFIle, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					using (System.IO.StreamReader sReader = new System.IO.StreamReader(sr))
					{
						query = sReader.ReadToEnd();

						oSqlHelper.SetCommand(retrun_NewLine(query), CommandType.Text);
						oSqlHelper.ExecuteQuery();
					}
				}
			}

			oSqlHelper.CloseConnection();

			return true;
		}
		public bool DeleteDatabase(int companyNo)
		{
			return true;
		}

        /// <summary>
        /// Queries the same procedure as GetCompaniesByUserNo.
        /// </summary>
        public DataTable GetCompanyByUserNo(int userNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("GetCompaniesByUserNo", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@UserNo", userNo);

			DataTable oResult = oSqlHelper.ExecuteForDataTable();

			oSqlHelper.CloseConnection();

			return oResult;
		}

        /// <summary>
        /// Both a user number and an ID string are sent; the GetUser procedure decides which of
        /// them it matches on.
        /// </summary>
        public DataTable GetUser(int userNo, string UserID)
        {
            SqlHelper oSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

			oSqlHelper.SetCommand("GetUser", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@UserNo", userNo);
			oSqlHelper.AddParamWithValue("@UserID", UserID);

			DataTable oResult = oSqlHelper.ExecuteForDataTable();

			oSqlHelper.CloseConnection();

			return oResult;
		}

		/// <summary>
		/// Adds a user straight into a company database given by connectionString.
		/// </summary>
		public bool InsertUser(string connectionString, int modUserNo, string userId, string pass, string name, string nameEn, string email
			, string cellPhone)
		{
			SqlHelper oSqlHelper = new SqlHelper(connectionString);

			oSqlHelper.SetCommand("Organization_InsertUser", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			// ModDate, EntranceDate and BirthDate each read DateTime.Now, the local time,
			// separately, so the three values can differ by a few ticks.
			oSqlHelper.AddParamWithValue("@ModDate", DateTime.Now);
			oSqlHelper.AddParamWithValue("@UserID", userId);
			oSqlHelper.AddParamWithValue("@Password", pass);
			oSqlHelper.AddParamWithValue("@Name", name);
			oSqlHelper.AddParamWithValue("@Name_EN", name);
			oSqlHelper.AddParamWithValue("@MailAddress", email);
			// Sex and Enabled are fixed to 1, and UserPhoto to 0, for every user created here.
			oSqlHelper.AddParamWithValue("@Sex", 1);
			
			// The cell phone number fills both CellPhone and CompanyPhone. ExtensionNumber, Photo
			// and TimeZone are sent as empty strings.
			oSqlHelper.AddParamWithValue("@CellPhone", cellPhone);
			oSqlHelper.AddParamWithValue("@CompanyPhone", cellPhone);
			oSqlHelper.AddParamWithValue("@ExtensionNumber", "");
			
			oSqlHelper.AddParamWithValue("@EntranceDate", DateTime.Now);
			oSqlHelper.AddParamWithValue("@BirthDate", DateTime.Now);
			oSqlHelper.AddParamWithValue("@UserPhoto", 0);
			oSqlHelper.AddParamWithValue("@Photo", "");
			oSqlHelper.AddParamWithValue("@TimeZone", "");
			oSqlHelper.AddParamWithValue("@Enabled", 1);

			// ExecuteQuery gives 0 when the call fails; a PostgreSQL function call that succeeds
			// reports -1 rather than a row count.
			bool oResult = oSqlHelper.ExecuteQuery() != 0;

			oSqlHelper.CloseConnection();

			return oResult;
		}
	}
}

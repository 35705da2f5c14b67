/*
 * Wraps a single open connection to either SQL Server or PostgreSQL, chosen at construction,
 * together with one reusable command and one cached data adapter. Callers construct it, call
 * SetCommand, add parameters, run one of the Execute methods, and finally call CloseConnection.
 * Every public method branches on the DataBaseType string. Errors are logged and the connection
 * torn down instead of being thrown, so callers see 0, null or empty results. Inside a web
 * request, each instance also registers itself in a per-request list kept in HttpContext.Items.
 */
using Dapper;
using Microsoft.Extensions.Configuration;
using Npgsql;
using NpgsqlTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;

namespace WelmeVex.Platform.Data
{
    /// <summary>
    /// MS SQL / PostgreSQL Helper
    /// </summary>
    public class SqlHelper
    {
        #region MS SQL Members

        /// <summary>
        /// Only the member of each pair that matches DataBaseType is ever created; the other one
        /// stays null for the life of the instance.
        /// </summary>
        private SqlConnection Connection;
        private NpgsqlConnection PostgreConnection;

        private SqlCommand Command;
        private NpgsqlCommand PostgreCommand;

        private SqlDataAdapter DataAdapter;
        private NpgsqlDataAdapter PostgreDataAdapter;

        #endregion

        /// <summary>
        /// "MSSQL" or "PostgreSQL" selects the branch in every method; any other value makes each
        /// method do nothing and return its default (0, null, or an empty DataTable or DataSet).
        /// </summary>
        string DataBaseType;

        #region constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="connectionString">Connection String</param>
        public SqlHelper(string connectionString)
        {
            try
            {
                // Starts from the configured database type, which the next check can override.
                DataBaseType = AppSettings.DataBaseType;

                // Any connection string beginning with "Server=" forces PostgreSQL whatever the
                // setting says, e.g. "Server=db;Port=5432;..." goes to Npgsql, while "Data
                // Source=..." keeps the configured type.
                if (connectionString.StartsWith("Server="))
                {
                    DataBaseType = "PostgreSQL";
                }

                #region "접근방식 체크"
                // The connection is opened eagerly here and stays open until CloseConnection or
                // CloseConnection_EndRequest; nothing in this class reopens it later.
                if (DataBaseType == "MSSQL")
                {
                    Connection = new SqlConnection(connectionString);
                    Connection.Open();
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    PostgreConnection = new NpgsqlConnection(connectionString);
                    PostgreConnection.Open();
                }

                // Registration happens only when there is a current HTTP context; outside a
                // request the instance is tracked nowhere.
                if (HttpContextHelper.HttpContext != null)
                {
                    var items = HttpContextHelper.HttpContext.Items;

                    List<SqlHelper> list;
                    // The list is created lazily by the first SqlHelper of the request and shared
                    // by all later ones under the same Items key.
                    if (items.ContainsKey("_welmevex_platform_sql_helper_list_") == false)
                    {
                        list = new List<SqlHelper>();
                        items["_welmevex_platform_sql_helper_list_"] = list;
                    }
                    else
                    {
                        list = (List<SqlHelper>)items["_welmevex_platform_sql_helper_list_"];
                    }

                    list.Add(this);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The constructor never rethrows; after a failure the caller still gets an
                // instance, but CloseConnection has disposed and nulled any connection that was
                // created.
                LogHelper.ExceptionLog(ex, "SqlHelper");
                CloseConnection();
            }
        }

        #endregion

        #region Command를 설정한다.

        /// <summary>
        /// Set SQL command
        /// </summary>
        /// <param name="commandText">SQL Query or Stored Procedure name</param>
        /// <param name="commandType">command type</param>
        public void SetCommand(string commandText, CommandType commandType)
        {
            // The first call creates the command bound to the open connection. Later calls reuse
            // the same object, which is why cached data adapters keep seeing the current text and
            // parameters.
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    if (Command == null)
                    {
                        Command = new SqlCommand(commandText, Connection);
                        switch (commandType)
                        {
                            case CommandType.Text:
                                Command.CommandType = System.Data.CommandType.Text;
                                break;
                            case CommandType.StoredProcedure:
                                Command.CommandType = System.Data.CommandType.StoredProcedure;
                                break;
                            // Any CommandType other than Text or StoredProcedure is mapped to
                            // TableDirect.
                            default:
                                Command.CommandType = System.Data.CommandType.TableDirect;
                                break;
                        }
                    }
                    else
                    {
                        // Clearing is what stops parameters from the previous command leaking into
                        // the new one.
                        Command.Parameters.Clear();

                        Command.CommandText = commandText;

                        switch (commandType)
                        {
                            case CommandType.Text:
                                Command.CommandType = System.Data.CommandType.Text;
                                break;
                            case CommandType.StoredProcedure:
                                Command.CommandType = System.Data.CommandType.StoredProcedure;
                                break;
                            default:
                                Command.CommandType = System.Data.CommandType.TableDirect;
                                break;
                        }
                    }
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    if (PostgreCommand == null)
                    {
                        // This is a process-wide AppContext switch that restores Npgsql's older
                        // handling, in which StoredProcedure invokes a function rather than
                        // issuing CALL. It is set each time a PostgreSQL command is first created.
                        AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);

                        if (commandType == CommandType.Text)
                        {
                            PostgreCommand = new NpgsqlCommand(commandText, PostgreConnection);
                        }
                        else
                        {
                            // Non-Text command names are lowercased, e.g. "usp_GetUser" becomes
                            // "usp_getuser", matching PostgreSQL's folding of unquoted
                            // identifiers. Text queries are kept exactly as written.
                            PostgreCommand = new NpgsqlCommand(commandText.ToLower(), PostgreConnection);
                        }

                        switch (commandType)
                        {
                            case CommandType.Text:
                                PostgreCommand.CommandType = System.Data.CommandType.Text;
                                break;
                            case CommandType.StoredProcedure:
                                PostgreCommand.CommandType = System.Data.CommandType.StoredProcedure;
                                break;
                            default:
                                PostgreCommand.CommandType = System.Data.CommandType.TableDirect;
                                break;
                        }
                    }
                    else
                    {
                        // Same reuse path as for SQL Server: parameters are cleared before the new
                        // text is applied.
                        PostgreCommand.Parameters.Clear();

                        if (commandType == CommandType.Text)
                        {
                            PostgreCommand.CommandText = commandText;
                        }
                        else
                        {
                            PostgreCommand.CommandText = commandText.ToLower();
                        }

                        switch (commandType)
                        {
                            case CommandType.Text:
                                PostgreCommand.CommandType = System.Data.CommandType.Text;
                                break;
                            case CommandType.StoredProcedure:
                                PostgreCommand.CommandType = System.Data.CommandType.StoredProcedure;
                                break;
                            default:
                                PostgreCommand.CommandType = System.Data.CommandType.TableDirect;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here disposes the command and closes the connection, so the instance
                // cannot run further commands.
                CloseConnection();
                LogHelper.ExceptionLog(ex.ToString(), "SqlHelper");
            }
        }

        #endregion

        #region SQL Parameter에 Parameter명, 값을 넘겨준다.

        /// <summary>
        /// Paramter Setting
        /// </summary>
        /// <param name="paramName">query string that has '@parameter'</param>
        /// <param name="paramValue">receive Params</param>
        public void AddParamWithValue(string paramName, object paramValue)
        {
            // Must follow SetCommand, because it adds to the current command. On PostgreSQL the
            // name is lowercased, e.g. "@UserId" becomes "@userid".
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    Command.Parameters.AddWithValue(paramName, paramValue);
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    PostgreCommand.Parameters.AddWithValue(paramName.ToLower(), paramValue);
                }
            }
            catch (Exception ex)
            {
                CloseConnection();
                LogHelper.ExceptionLog(ex.ToString(), "SqlHelper");
            }
        }

        /// <summary>
        /// Reads a parameter's Value after execution, typically an output parameter. The lookup
        /// uses paramName exactly as passed, so on PostgreSQL it must match the lowercased name the
        /// parameter was added under. An unknown name throws inside the collection, which closes
        /// the connection and returns null.
        /// </summary>
        public object OutParamWithValue(string paramName)
        {
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    return Command.Parameters[paramName].Value;
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    return PostgreCommand.Parameters[paramName].Value;
                }
            }
            catch (Exception ex)
            {
                CloseConnection();
                LogHelper.ExceptionLog(ex.ToString(), "SqlHelper");
            }

            return null;
        }

        /// <summary>
        /// The NpgsqlDbType is used only on PostgreSQL; on SQL Server it is ignored and the value's
        /// type is inferred as in the other overload.
        /// </summary>
        public void AddParamWithValue(string paramName, NpgsqlDbType datatyle, object paramValue)
        {
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    Command.Parameters.AddWithValue(paramName, paramValue);
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    PostgreCommand.Parameters.AddWithValue(paramName.ToLower(), datatyle, paramValue);
                }
            }
            catch (Exception ex)
            {
                CloseConnection();
                LogHelper.ExceptionLog(ex.ToString(), "SqlHelper");
            }
        }
        #endregion

        #region Insert, Update, Delete 자료를 실행하는 경우 사용

        /// <summary>
        /// execute for procedure or query string
        /// </summary>
        public int ExecuteQuery()
        {
            // The result is the affected-row count from ExecuteNonQuery. A return of 0 also comes
            // from a failure or an unknown database type, so it cannot be told apart from "no rows
            // affected".
            int result = 0;

            try
            {
                if (DataBaseType == "MSSQL")
                {
                    result = Command.ExecuteNonQuery();
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    result = PostgreCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // WriteLog runs before CloseConnection because it reads the command text and
                // parameters, which CloseConnection disposes and nulls.
                WriteLog(ex);

                CloseConnection();
            }

            return result;
        }

        public object ExecuteForScalar()
        {
            // Returns the first column of the first row; null means no rows, an unknown database
            // type or a failure. A SQL NULL comes back as DBNull.Value.
            object result = null;

            try
            {
                if (DataBaseType == "MSSQL")
                {
                    result = Command.ExecuteScalar();
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    result = PostgreCommand.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex);

                CloseConnection();
            }
            return result;
        }

        #endregion

        #region SQL Query에 DataRow를 리턴한다.

        /// <summary>
        /// execute for procedure or query string, it's return data is only one
        /// </summary>
        /// <returns>resultData is DataRow</returns>
        public DataRow ExecuteForDataRow()
        {
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    // The adapter is created once and bound to the shared command object, so later
                    // SetCommand calls are picked up without rebuilding it. After CloseConnection
                    // it is recreated on next use.
                    if (DataAdapter == null)
                    {
                        DataAdapter = new SqlDataAdapter(Command);
                    }

                    // The whole result is loaded and only the first row is returned; an empty
                    // result yields null, the same as a failure.
                    DataTable resultData = new DataTable();
                    DataAdapter.Fill(resultData);

                    if (resultData.Rows.Count != 0)
                    {
                        return resultData.Rows[0];
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    if (PostgreDataAdapter == null)
                    {
                        PostgreDataAdapter = new NpgsqlDataAdapter(PostgreCommand);
                    }

                    DataTable resultData = new DataTable();
                    PostgreDataAdapter.Fill(resultData);

                    if (resultData.Rows.Count != 0)
                    {
                        return resultData.Rows[0];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                WriteLog(ex);

                CloseConnection();
                return null;
            }
        }

        #endregion

        #region SQL Query에 DataTable을 리턴한다.

        /// <summary>
        /// execute for procedure or query string
        /// </summary>
        /// <returns>resultData is DataTable</returns>
        public DataTable ExecuteForDataTable()
        {
            try
            {
                // The table is created before branching, so an unknown database type returns an
                // empty table; null is returned only on an exception.
                DataTable resultData = new DataTable();

                if (DataBaseType == "MSSQL")
                {
                    if (DataAdapter == null)
                    {
                        DataAdapter = new SqlDataAdapter(Command);
                    }

                    DataAdapter.Fill(resultData);
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    if (PostgreDataAdapter == null)
                    {
                        PostgreDataAdapter = new NpgsqlDataAdapter(PostgreCommand);
                    }

                    PostgreDataAdapter.Fill(resultData);
                }

                return resultData;
            }
            catch (Exception ex)
            {
                WriteLog(ex);

                CloseConnection();
                return null;
            }
        }

        /// <summary>
        /// execute for procedure or query string
        /// </summary>
        /// <returns>resultData is DataSet</returns>
        public DataSet ExecuteForDataSet()
        {
            try
            {
                // On SQL Server the adapter adds one table per result set, in order.
                DataSet resultData = new DataSet();

                if (DataBaseType == "MSSQL")
                {
                    if (DataAdapter == null)
                    {
                        DataAdapter = new SqlDataAdapter(Command);
                    }

                    DataAdapter.Fill(resultData);
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    // The PostgreSQL path expects the command to return rows whose first column is
                    // a cursor name. The transaction keeps those cursors open while they are
                    // fetched.
                    NpgsqlTransaction transaction = PostgreCommand.Connection.BeginTransaction();

                    List<string> cursors = new List<string>();

                    using (NpgsqlDataReader reader = PostgreCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cursors.Add(reader.GetString(0));
                        }
                    }

                    // From here the shared command is rewritten to plain FETCH statements with no
                    // parameters, so the original procedure is gone after this call and SetCommand
                    // must be called again.
                    PostgreCommand.CommandType = CommandType.Text;
                    PostgreCommand.Transaction = transaction;
                    PostgreCommand.Parameters.Clear();

                    foreach (var cursor in cursors)
                    {
                        // One FETCH ALL per cursor, each loaded into a new DataTable, so two
                        // cursors yield Tables[0] and Tables[1] in the order the names were read.
                        // The name is double-quoted to keep its exact case.
                        PostgreCommand.CommandText = string.Format("FETCH ALL IN \"{0}\";", cursor);

                        using (NpgsqlDataReader reader = PostgreCommand.ExecuteReader(CommandBehavior.Default))
                        {
                            resultData.Tables.Add().Load(reader);
                        }
                    }

                    // The commit comes only after every cursor has been read into the DataSet.
                    transaction.Commit();
                }

                return resultData;
            }
            catch (Exception ex)
            {
                WriteLog(ex);

                CloseConnection();
                return null;
            }
        }

        #endregion

        #region Connection 관계 함수

        /// <summary>
        /// Close ms sql / PostgreSQL connection
        /// </summary>
        public void CloseConnection()
        {
            // Disposes the adapter, then the command, then the connection, and nulls each one. A
            // second call therefore finds nothing left and does nothing.
            if (DataBaseType == "MSSQL")
            {
                if (DataAdapter != null)
                {
                    DataAdapter.Dispose();

                    DataAdapter = null;
                }

                if (Command != null)
                {
                    Command.Dispose();

                    Command = null;
                }

                if (Connection != null)
                {
                    Connection.Close();
                    Connection.Dispose();
                    Connection = null;
                }
            }
            else if (DataBaseType == "PostgreSQL")
            {
                if (PostgreDataAdapter != null)
                {
                    PostgreDataAdapter.Dispose();

                    PostgreDataAdapter = null;
                }

                if (PostgreCommand != null)
                {
                    PostgreCommand.Dispose();

                    PostgreCommand = null;
                }

                if (PostgreConnection != null)
                {
                    PostgreConnection.Close();
                    PostgreConnection.Dispose();
                    PostgreConnection = null;
                }
            }
        }

        /// <summary>
        /// Performs the same teardown as CloseConnection, but first logs the text of any command
        /// still held, under the source name "CloseConnection_EndRequest".
        /// </summary>
        public void CloseConnection_EndRequest()
        {
            if (DataBaseType == "MSSQL")
            {
                if (DataAdapter != null)
                {
                    DataAdapter.Dispose();

                    DataAdapter = null;
                }

                if (Command != null)
                {
                    LogHelper.ExceptionLog("Command= " + Command.CommandText, "CloseConnection_EndRequest");

                    Command.Dispose();

                    Command = null;
                }

                if (Connection != null)
                {
                    Connection.Close();
                    Connection.Dispose();
                    Connection = null;
                }
            }
            else if (DataBaseType == "PostgreSQL")
            {
                if (PostgreDataAdapter != null)
                {
                    PostgreDataAdapter.Dispose();

                    PostgreDataAdapter = null;
                }

                if (PostgreCommand != null)
                {
                    LogHelper.ExceptionLog("Command= " + PostgreCommand.CommandText, "CloseConnection_EndRequest");

                    PostgreCommand.Dispose();

                    PostgreCommand = null;
                }

                if (PostgreConnection != null)
                {
                    PostgreConnection.Close();
                    PostgreConnection.Dispose();
                    PostgreConnection = null;
                }
            }
        }

        #endregion

        #region 로그를 남기는 함수

        /// <summary>
        /// Error log writing
        /// </summary>
        /// <param name="e">exception e</param>
        private void WriteLog(Exception e)
        {
            // Builds a multi-line entry, e.g. "CommandText: usp_x", then "@id: 5", then "Error:
            // ...": the command text, one name/value line per parameter, then the full exception.
            // It depends on the command still existing, which is why each Execute method calls it
            // before CloseConnection.
            StringBuilder exLog = new StringBuilder();

            if (DataBaseType == "MSSQL")
            {
                exLog.AppendFormat("CommandText: {0}", Command.CommandText);
                exLog.AppendLine();

                foreach (SqlParameter parameter in Command.Parameters)
                {
                    exLog.AppendFormat("{0}: {1}", parameter.ParameterName, parameter.Value);
                    exLog.AppendLine();
                }
            }
            else if (DataBaseType == "PostgreSQL")
            {
                exLog.AppendFormat("CommandText: {0}", PostgreCommand.CommandText);
                exLog.AppendLine();

                foreach (NpgsqlParameter parameter in PostgreCommand.Parameters)
                {
                    exLog.AppendFormat("{0}: {1}", parameter.ParameterName, parameter.Value);
                    exLog.AppendLine();
                }
            }

            exLog.AppendFormat("Error: {0}", e.ToString());

            LogHelper.ExceptionLog(exLog.ToString(), "SqlHelper");
        }

        #endregion
    }
}

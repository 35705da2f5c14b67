/*
 * Reads query results from SQL Server or PostgreSQL into the platform's own table, row and
 * data-set types, and wraps a per-request database connection behind one command-building
 * interface. SqlHelper_WelmeVex chooses the database from configuration or the connection string,
 * opens the connection and keeps one reusable command. Callers are expected to call SetCommand,
 * then AddParamWithValue, then one Execute method. The table-returning Execute methods hand the
 * current command to a SqlDataAdapter_WelmeVex, whose Fill or PostgreFill builds columns and rows
 * from a data reader. Errors are logged and swallowed, the connection is closed, and a default
 * result is returned.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data_WelmeVex;
using WelmeVex.Platform.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace WelmeVex.Platform.Data_WelmeVex
{
    /// <summary>
    /// Fills platform tables from a command it is given, using Fill for a SQL Server command and
    /// PostgreFill for an Npgsql command; only the field matching the constructor used is set.
    /// </summary>
    public class SqlDataAdapter_WelmeVex : IDisposable
    {
        private SqlCommand mSqlCommand = null;
        private Npgsql.NpgsqlCommand mNpgCommand = null;
        public SqlDataAdapter_WelmeVex(SqlCommand sqlCommand)
        {
            mSqlCommand = sqlCommand;
        }
        public SqlDataAdapter_WelmeVex(Npgsql.NpgsqlCommand sqlCommand)
        {
            mNpgCommand = sqlCommand;
        }

        /// <summary>
        /// Returns at once and releases nothing; the wrapped command and its connection are
        /// disposed by SqlHelper_WelmeVex's close methods.
        /// </summary>
        public void Dispose()
        {
            return;
        }

        /// <summary>
        /// Replaces the table's column and row collections, runs the command and returns the number
        /// of rows read. Example: a query yielding 2 columns and 3 rows gives 2 columns and returns
        /// 3; an empty result still builds the 2 columns from the reader's schema and returns 0.
        /// </summary>
        public int Fill(DataTable_WelmeVex dataTable)
        {
            DataColumnCollection_WelmeVex dataColumnCollection_WelmeVex; List<DataColumn_WelmeVex> dataColumns;
            DataRowCollection_WelmeVex dataRowCollection_WelmeVex; List<DataRow_WelmeVex> dataRows;

            // Creates the new collection, assigns it to both the table and the local, and keeps
            // its inner list so columns can be added directly.
            dataColumns = (dataTable.Columns = dataColumnCollection_WelmeVex = new DataColumnCollection_WelmeVex() { Table = dataTable }).dataColumns;
            dataRows = (dataTable.Rows = dataRowCollection_WelmeVex = new DataRowCollection_WelmeVex() { Table = dataTable }).dataRows;

            using (SqlDataReader reader = mSqlCommand.ExecuteReader())
            {
                // HasRows is read before the first Read so the loop below knows whether that Read
                // landed on a real row.
                bool hasRows = reader.HasRows;
                // Moves onto the first row ahead of the loop, because the do-while below consumes
                // the current row before calling Read again.
                reader.Read();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dataColumns.Add(new DataColumn_WelmeVex() { ColumnName = reader.GetName(i), DataType = reader.GetFieldType(i), Table = dataTable });
                }

                if (hasRows)
                {
                    int columnCount = dataColumns.Count;
                    do
                    {
                        DataRow_WelmeVex dataRow = new DataRow_WelmeVex();
                        dataRow.Table = dataTable;
                        dataRow.ItemArray = new object[columnCount];
                        // GetValues copies the current row into the array in column order, with
                        // database nulls stored as DBNull.Value.
                        reader.GetValues(dataRow.ItemArray);
                        dataRows.Add(dataRow);
                    } while (reader.Read());
                }
            }
            return dataRows.Count;
        }

        /// <summary>
        /// Reads every result set of the command into its own table, in order, and returns how many
        /// tables were added. A result set with no rows still gets a table with its columns.
        /// </summary>
        public int Fill(DataSet_WelmeVex dataSet)
        {
            dataSet.Tables = new List<DataTable_WelmeVex>();
            using (SqlDataReader reader = mSqlCommand.ExecuteReader())
            {
                bool flag = true;
                while (flag)
                {
                    DataTable_WelmeVex dataTable = new DataTable_WelmeVex(); DataColumnCollection_WelmeVex dataColumnCollection_WelmeVex; List<DataColumn_WelmeVex> dataColumns;
                    DataRowCollection_WelmeVex dataRowCollection_WelmeVex; List<DataRow_WelmeVex> dataRows;

                    dataColumns = (dataTable.Columns = dataColumnCollection_WelmeVex = new DataColumnCollection_WelmeVex() { Table = dataTable }).dataColumns;
                    dataRows = (dataTable.Rows = dataRowCollection_WelmeVex = new DataRowCollection_WelmeVex() { Table = dataTable }).dataRows;

                    // Positions on the first row of the current result set before the do-while
                    // copies it.
                    reader.Read();
                    for (int k = 0; k < reader.FieldCount; k++)
                    {
                        dataColumns.Add(new DataColumn_WelmeVex { ColumnName = reader.GetName(k), DataType = reader.GetFieldType(k), Table = dataTable });
                    }

                    // HasRows is checked after that Read, and it refers to the current result set,
                    // so each set is judged separately.
                    if (reader.HasRows)
                    {
                        int columnCount = dataColumns.Count;
                        do
                        {
                            DataRow_WelmeVex dataRow = new DataRow_WelmeVex();
                            dataRow.Table = dataTable;
                            dataRow.ItemArray = new object[columnCount];
                            reader.GetValues(dataRow.ItemArray);
                            dataRows.Add(dataRow);
                        } while (reader.Read());
                    }


                    dataSet.Tables.Add(dataTable);
                    // NextResult advances to the following result set and returns false after the
                    // last one, which ends the loop.
                    flag = reader.NextResult();
                }


            }
            return dataSet.Tables.Count;
        }

        /// <summary>
        /// Reports DateTimeOffset as the column type when the reader's type name equals the
        /// TimestampTz enum name, ignoring case; any other column keeps the reader's own field
        /// type.
        /// </summary>
        public Type GetTypetz(Npgsql.NpgsqlDataReader reader, int i)
        {
            if (reader.GetDataTypeName(i).ToString().ToLower() == NpgsqlTypes.NpgsqlDbType.TimestampTz.ToString().ToLower())
                return DateTimeOffset.UtcNow.GetType();
            else
                return reader.GetFieldType(i);
        }

        /// <summary>
        /// Does the same as Fill for a single table, but runs the Npgsql command and takes column
        /// types from GetTypetz.
        /// </summary>
        public int PostgreFill(DataTable_WelmeVex dataTable)
        {
            DataColumnCollection_WelmeVex dataColumnCollection_WelmeVex; List<DataColumn_WelmeVex> dataColumns;
            DataRowCollection_WelmeVex dataRowCollection_WelmeVex; List<DataRow_WelmeVex> dataRows;

            dataColumns = (dataTable.Columns = dataColumnCollection_WelmeVex = new DataColumnCollection_WelmeVex() { Table = dataTable }).dataColumns;
            dataRows = (dataTable.Rows = dataRowCollection_WelmeVex = new DataRowCollection_WelmeVex() { Table = dataTable }).dataRows;

            using (Npgsql.NpgsqlDataReader reader = mNpgCommand.ExecuteReader(CommandBehavior.Default))
            {
                bool hasRows = reader.HasRows;
                reader.Read();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dataColumns.Add(new DataColumn_WelmeVex() { ColumnName = reader.GetName(i), DataType = GetTypetz(reader, i), Table = dataTable });
                }

                if (hasRows)
                {
                    int columnCount = dataColumns.Count;
                    do
                    {
                        DataRow_WelmeVex dataRow = new DataRow_WelmeVex();
                        dataRow.Table = dataTable;
                        dataRow.ItemArray = new object[columnCount];
                        reader.GetValues(dataRow.ItemArray);
                        dataRows.Add(dataRow);
                    } while (reader.Read());
                }
            }
            return dataRows.Count;
        }
        /// <summary>
        /// Runs a command whose rows each carry a cursor name in the first column, then fetches
        /// every named cursor into its own table and returns the table count. The work runs inside
        /// a transaction because PostgreSQL cursors returned by a function stay open only until the
        /// transaction ends.
        /// </summary>
        public int PostgreFill(DataSet_WelmeVex dataSet)
        {
            var myTran = mNpgCommand.Connection.BeginTransaction();

            dataSet.Tables = new List<DataTable_WelmeVex>();
            List<string> cursorNames = new List<string>();
            // All cursor names are collected and this reader is closed first, because the same
            // command is then reused to fetch each cursor.
            using (Npgsql.NpgsqlDataReader cursorReader = mNpgCommand.ExecuteReader(CommandBehavior.Default))
            {
                while (cursorReader.Read())
                {
                    cursorNames.Add(cursorReader.GetString(0));
                }
            }

            // Turns the command into plain text with no parameters, so after this call it no
            // longer holds the caller's original command type or parameters.
            mNpgCommand.CommandType = CommandType.Text;
            mNpgCommand.Transaction = myTran;
            mNpgCommand.Parameters.Clear();
            foreach (string cursorName in cursorNames)
            {
                // Double quotes in the name are doubled inside the quoted identifier; for example
                // a cursor named a"b becomes FETCH ALL IN "a""b";.
                mNpgCommand.CommandText = string.Format("FETCH ALL IN \"{0}\";", cursorName.Replace("\"", "\"\""));
                DataTable_WelmeVex dataTable = new DataTable_WelmeVex();
                dataTable.DataSet = dataSet;
                // The table is added to the set before it is filled, so the tables appear in
                // cursor order.
                dataSet.Tables.Add(dataTable);
                // Calls the single-table overload, which executes the FETCH text just set on the
                // shared command.
                this.PostgreFill(dataTable);
            }
            mNpgCommand.Transaction.Commit();

            return dataSet.Tables.Count;
        }
    }

    /// <summary>
    /// Holds one connection, one reusable command and one adapter for a single database type; only
    /// the fields for that type are ever set.
    /// </summary>
    public class SqlHelper_WelmeVex
    {
        private SqlConnection Connection;
        private Npgsql.NpgsqlConnection PostgreConnection;
        private SqlCommand Command;
        private Npgsql.NpgsqlCommand PostgreCommand;
        private SqlDataAdapter_WelmeVex DataAdapter;
        /// <summary>
        /// Holds "MSSQL" or "PostgreSQL"; any other value makes every method skip both branches and
        /// return its default.
        /// </summary>
        private string DataBaseType;
        public SqlHelper_WelmeVex(string connectionString)
        {
            try
            {
                // The configured type is overridden when the connection string begins with
                // "Server=", a case-sensitive prefix check.
                DataBaseType = Configuration.AppSettings.DataBaseType;
                if (connectionString.StartsWith("Server="))
                {
                    DataBaseType = "PostgreSQL";
                }

                if (DataBaseType == "MSSQL")
                {
                    Connection = new SqlConnection(connectionString);
                    Connection.Open();
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    PostgreConnection = new Npgsql.NpgsqlConnection(connectionString);
                    PostgreConnection.Open();
                }

                // Records this helper in a list kept in the current HTTP request's items under a
                // fixed key, creating the list on first use, so every helper made during one
                // request can be reached from that list.
                System.Collections.Generic.IDictionary<object, object> httpContextItems = HttpContextHelper.HttpContext.Items;
                List<SqlHelper_WelmeVex> sqlHelpers;
                if (httpContextItems.ContainsKey("_welmevex_platform_sql_helper_welmevex_list_"))
                {
                    sqlHelpers = (List<SqlHelper_WelmeVex>)httpContextItems["_welmevex_platform_sql_helper_welmevex_list_"];
                }
                else
                {
                    sqlHelpers = new List<SqlHelper_WelmeVex>();
                    httpContextItems["_welmevex_platform_sql_helper_welmevex_list_"] = sqlHelpers;
                }
                sqlHelpers.Add(this);
            }
            catch (Exception ex)
            {
                // A failed open or registration is logged and the connection released, but the
                // exception is not rethrown, so the caller still receives an instance.
                LogHelper.ExceptionLog(ex, "SqlHelper");
                CloseConnection();
            }
        }

        /// <summary>
        /// Points the single reusable command at new text and a new command type, creating it on
        /// first call. Parameters from an earlier command are cleared so they do not carry over.
        /// Any command type other than Text or StoredProcedure maps to TableDirect.
        /// </summary>
        public void SetCommand(string commandText, CommandType_WelmeVex commandType)
        {
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    if (Command == null)
                    {
                        Command = new SqlCommand(commandText, Connection);

                        switch (commandType)
                        {
                            case CommandType_WelmeVex.Text: Command.CommandType = CommandType.Text; break;
                            case CommandType_WelmeVex.StoredProcedure: Command.CommandType = CommandType.StoredProcedure; break;
                            default: Command.CommandType = CommandType.TableDirect; break;
                        }
                    }
                    else
                    {
                        Command.Parameters.Clear();
                        Command.CommandText = commandText;
                        switch (commandType)
                        {
                            case CommandType_WelmeVex.Text: Command.CommandType = CommandType.Text; break;
                            case CommandType_WelmeVex.StoredProcedure: Command.CommandType = CommandType.StoredProcedure; break;
                            default: Command.CommandType = CommandType.TableDirect; break;
                        }
                    }
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    // For PostgreSQL, non-text commands such as stored procedure names are
                    // lowercased to match PostgreSQL's folding of unquoted identifiers to lower
                    // case.
                    if (PostgreCommand == null)
                    {
                        if (commandType == CommandType_WelmeVex.Text)
                        {
                            PostgreCommand = new Npgsql.NpgsqlCommand(commandText, PostgreConnection);
                        }
                        else
                        {
                            PostgreCommand = new Npgsql.NpgsqlCommand(commandText.ToLower(), PostgreConnection);
                        }

                        switch (commandType)
                        {
                            case CommandType_WelmeVex.Text: PostgreCommand.CommandType = CommandType.Text; break;
                            case CommandType_WelmeVex.StoredProcedure: PostgreCommand.CommandType = CommandType.StoredProcedure; break;
                            default: PostgreCommand.CommandType = CommandType.TableDirect; break;
                        }
                    }
                    else
                    {
                        PostgreCommand.Parameters.Clear();
                        if (commandType == CommandType_WelmeVex.Text)
                        {
                            PostgreCommand.CommandText = commandText;
                        }
                        else
                        {
                            PostgreCommand.CommandText = commandText.ToLower();
                        }

                        switch (commandType)
                        {
                            case CommandType_WelmeVex.Text: PostgreCommand.CommandType = CommandType.Text; break;
                            case CommandType_WelmeVex.StoredProcedure: PostgreCommand.CommandType = CommandType.StoredProcedure; break;
                            default: PostgreCommand.CommandType = CommandType.TableDirect; break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CloseConnection();
                LogHelper.ExceptionLog(ex.ToString(), "SqlHelper");
            }
        }

        /// <summary>
        /// Adds a parameter to the current command, so SetCommand must have run first. On
        /// PostgreSQL the name is lowercased to match the lowercased procedure text.
        /// </summary>
        public void AddParamWithValue(string paramName, object paramValue)
        {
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
        /// Returns the value of a named parameter from the command, for example an output parameter
        /// after execution; it returns null on error or when neither database type matches.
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
        /// The NpgsqlDbType is applied only on PostgreSQL; on SQL Server the type is inferred from
        /// the value and the given type is ignored.
        /// </summary>
        public void AddParamWithValue(string paramName, NpgsqlTypes.NpgsqlDbType datatyle, object paramValue)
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

        /// <summary>
        /// Returns the number of affected rows, or 0 when the command fails or no database type
        /// matches.
        /// </summary>
        public int ExecuteQuery()
        {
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
            catch (Exception e)
            {
                // Logging comes before closing because WriteLog reads the command text and
                // parameters, which CloseConnection disposes and sets to null.
                WriteLog(e);
                CloseConnection();
            }
            return result;
        }

        public object ExecuteForScalar()
        {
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
            catch (Exception e)
            {
                WriteLog(e);
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Returns the first row of the current command's result, or null when there are no rows,
        /// on error, or when no database type matches.
        /// </summary>
        public DataRow_WelmeVex ExecuteForDataRow()
        {
            try
            {
                if (DataBaseType == "MSSQL")
                {
                    // The adapter is created once and bound to the command field's current object;
                    // SetCommand reuses that object, so later commands go through the same adapter
                    // until CloseConnection clears both.
                    if (DataAdapter == null) { DataAdapter = new SqlDataAdapter_WelmeVex(Command); }
                    DataTable_WelmeVex dataTable = new DataTable_WelmeVex();
                    DataAdapter.Fill(dataTable);
                    if (dataTable.Rows.Count != 0)
                    {
                        return dataTable.Rows[0];
                    }
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    if (DataAdapter == null) { DataAdapter = new SqlDataAdapter_WelmeVex(PostgreCommand); }
                    DataTable_WelmeVex dataTable = new DataTable_WelmeVex();
                    DataAdapter.PostgreFill(dataTable);
                    if (dataTable.Rows.Count != 0)
                    {
                        return dataTable.Rows[0];
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                WriteLog(e);
                CloseConnection();
                return null;
            }
        }

        /// <summary>
        /// Returns the whole result as one table; the table is empty with no column or row
        /// collections set when no database type matches, and null on error.
        /// </summary>
        public DataTable_WelmeVex ExecuteForDataTable()
        {
            try
            {
                DataTable_WelmeVex dataTable = new DataTable_WelmeVex();
                if (DataBaseType == "MSSQL")
                {
                    if (DataAdapter == null) { DataAdapter = new SqlDataAdapter_WelmeVex(Command); }
                    DataAdapter.Fill(dataTable);
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    if (DataAdapter == null) { DataAdapter = new SqlDataAdapter_WelmeVex(PostgreCommand); }
                    DataAdapter.PostgreFill(dataTable);
                }

                return dataTable;
            }
            catch (Exception e)
            {
                WriteLog(e);
                CloseConnection();
                return null;
            }
        }

        /// <summary>
        /// Returns all result sets as tables; on PostgreSQL each row of the result is taken as a
        /// cursor name and every cursor is fetched in turn.
        /// </summary>
        public DataSet_WelmeVex ExecuteForDataSet()
        {
            try
            {
                DataSet_WelmeVex dataSet = new DataSet_WelmeVex();
                if (DataBaseType == "MSSQL")
                {
                    if (DataAdapter == null) { DataAdapter = new SqlDataAdapter_WelmeVex(Command); }
                    DataAdapter.Fill(dataSet);
                }
                else if (DataBaseType == "PostgreSQL")
                {
                    if (DataAdapter == null) { DataAdapter = new SqlDataAdapter_WelmeVex(PostgreCommand); }
                    DataAdapter.PostgreFill(dataSet);
                }

                return dataSet;
            }
            catch (Exception e)
            {
                WriteLog(e);
                CloseConnection();
                return null;
            }
        }

        /// <summary>
        /// Releases the adapter, command and connection in that order and sets each field to null,
        /// so calling it again does nothing. A later SetCommand builds a new command whose
        /// connection field is now null.
        /// </summary>
        public void CloseConnection()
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
                if (DataAdapter != null)
                {
                    DataAdapter.Dispose();
                    DataAdapter = null;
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
        /// Does the same release as CloseConnection, but first logs the text of any command still
        /// held through the exception log under the "CloseConnection_EndRequest" category.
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
                if (DataAdapter != null)
                {
                    DataAdapter.Dispose();
                    DataAdapter = null;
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

        /// <summary>
        /// Writes one log entry containing the command text, each parameter as a name: value line,
        /// and the exception text. It reads the command fields, so it must run before they are
        /// disposed.
        /// </summary>
        private void WriteLog(Exception e)
        {
            StringBuilder logBuilder = new StringBuilder();

            if (DataBaseType == "MSSQL")
            {
                logBuilder.AppendFormat("CommandText: {0}", Command.CommandText);
                logBuilder.AppendLine();
                foreach (SqlParameter param in Command.Parameters)
                {
                    logBuilder.AppendFormat("{0}: {1}", param.ParameterName, param.Value);
                    logBuilder.AppendLine();
                }
            }
            else if (DataBaseType == "PostgreSQL")
            {
                logBuilder.AppendFormat("CommandText: {0}", PostgreCommand.CommandText);
                logBuilder.AppendLine();
                foreach (Npgsql.NpgsqlParameter param in PostgreCommand.Parameters)
                {
                    logBuilder.AppendFormat("{0}: {1}", param.ParameterName, param.Value);
                    logBuilder.AppendLine();
                }
            }
            logBuilder.AppendFormat("Error: {0}", e.ToString());
            LogHelper.ExceptionLog(logBuilder.ToString(), "SqlHelper");
        }
    }
}

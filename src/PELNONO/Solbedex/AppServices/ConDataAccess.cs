/*
 * Runs SQL text or stored procedures against one connection string read from configuration, and
 * returns the results as a DataSet, DataTable, row count, scalar or open reader. The buffered
 * calls each open their own connection, run one command and close it before returning, so no
 * connection or command is shared between calls. GetDataReader is the exception and leaves its
 * connection open for the caller. The XML helpers turn a table of string columns into a flat
 * element string, and the date and user helpers reuse ExecuteScaler for one-value queries.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace PELNONO.Solbedex.AppServices
{
    public static class ConDataAccess
    {
        /// <summary>
        /// Read once, when the class is first used; if the named entry is missing from
        /// configuration, the lookup yields null and the first call to any member fails with a type
        /// initialization error.
        /// </summary>
        static string conString = ConfigurationManager.ConnectionStrings["SqlConnectionStringCon"].ConnectionString;

        /// <summary>
        /// Loads every result set the command returns into a new DataSet, one DataTable per set,
        /// and closes the connection before the caller sees the data.
        /// </summary>
        public static DataSet GetDataSet(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {

            DataSet result = new DataSet();
            using (SqlConnection con = new SqlConnection(conString))
            {
                try
                {
                    using (SqlCommand com = new SqlCommand())
                    {
                        com.CommandType = commandType;
                        com.Connection = con;
                        com.CommandText = ProcNameORQuery;
                        // CommandTimeout is counted in seconds, so a long-running procedure is
                        // allowed far more time than the default before the client gives up.
                        com.CommandTimeout = 300000;
                        if (mySqlParam != null)
                            com.Parameters.AddRange(mySqlParam);
                        if (con.State == ConnectionState.Closed)
                            con.Open();

                        SqlDataAdapter adt = new SqlDataAdapter(com);
                        adt.Fill(result);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (con.State == ConnectionState.Open)
                        con.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as GetDataSet, but filling a DataTable keeps only the first
        /// result set the command returns.
        /// </summary>
        public static DataTable GetDataTable(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            DataTable result = new DataTable();
            using (SqlConnection con = new SqlConnection(conString))
            {
                try
                {
                    using (SqlCommand com = new SqlCommand())
                    {
                        com.CommandType = commandType;
                        com.Connection = con;
                        com.CommandText = ProcNameORQuery;
                        com.CommandTimeout = 300000;
                        if (mySqlParam != null)
                            com.Parameters.AddRange(mySqlParam);
                        if (con.State == ConnectionState.Closed)
                            con.Open();

                        SqlDataAdapter adt = new SqlDataAdapter(com);
                        adt.Fill(result);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (con.State == ConnectionState.Open)
                        con.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the rows-affected count from ExecuteNonQuery. When the caller included a
        /// parameter named ReturnValue, it returns that parameter's value after execution instead,
        /// so a procedure's return code replaces the count.
        /// </summary>
        public static int ExecuteDMLQuery(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            int result = 0;
            using (SqlConnection con = new SqlConnection(conString))
            {
                try
                {
                    using (SqlCommand com = new SqlCommand())
                    {
                        com.CommandType = commandType;
                        com.Connection = con;
                        com.CommandText = ProcNameORQuery;
                        com.CommandTimeout = 300000;
                        if (mySqlParam != null)
                            com.Parameters.AddRange(mySqlParam);
                        if (con.State == ConnectionState.Closed)
                            con.Open();

                        result = com.ExecuteNonQuery();

                        if (com.Parameters.Contains("ReturnValue"))
                        {
                            // A parameter's Value is filled in only after execution, which is why
                            // this read comes after ExecuteNonQuery; a null value converts to 0.
                            result = Convert.ToInt32(com.Parameters["ReturnValue"].Value);
                        }
                        com.Cancel();
                        com.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (con.State == ConnectionState.Open)
                        con.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there are no rows; no
        /// CommandTimeout is set here, so the SqlCommand default of 30 seconds applies.
        /// </summary>
        public static object ExecuteScaler(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {
            object result;
            using (SqlConnection con = new SqlConnection(conString))
            {
                try
                {
                    using (SqlCommand com = new SqlCommand())
                    {
                        com.CommandType = commandType;
                        com.Connection = con;
                        com.CommandText = ProcNameORQuery;

                        if (mySqlParam != null)
                            com.Parameters.AddRange(mySqlParam);
                        if (con.State == ConnectionState.Closed)
                            con.Open();
                        result = com.ExecuteScalar();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (con.State == ConnectionState.Open)
                        con.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// The connection stays open until the caller disposes the reader, which CloseConnection
        /// then closes. If opening or ExecuteReader throws, the command and connection are disposed.
        /// </summary>
        public static SqlDataReader GetDataReader(string ProcNameORQuery, CommandType commandType, SqlParameter[] mySqlParam = null)
        {

            SqlDataReader result = null;

            SqlConnection con = new SqlConnection(conString);
            SqlCommand com = new SqlCommand();
            com.CommandType = commandType;
            com.Connection = con;
            com.CommandText = ProcNameORQuery;
            if (mySqlParam != null)
                com.Parameters.AddRange(mySqlParam);
            try
            {
                if (con.State == ConnectionState.Closed)
                    con.Open();
                // CloseConnection ties the connection's lifetime to the reader, which is why
                // neither the connection nor the command is wrapped in using here.
                result = com.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                com.Dispose();
                con.Dispose();
                throw;
            }

            return result;
        }

        /// <summary>
        /// Builds an empty table named DATA with one string column per name, ready for rows and
        /// then GetXMLString; a repeated name makes Columns.Add throw.
        /// </summary>
        public static DataTable CreateDataTab(string[] strArray)
        {
            DataTable dtXml = new DataTable();
            dtXml.TableName = "DATA";
            foreach (string strColName in strArray)
            {
                dtXml.Columns.Add(new DataColumn(strColName, typeof(string)));
            }

            return dtXml;
        }
        /// <summary>
        /// Writes the table as nested elements with no XML declaration. For example, a table DATA
        /// with one row whose Code column holds A&amp;B gives a DATA element, inside it one RD
        /// element, and inside that a Code element with text A&amp;#38;B.
        /// </summary>
        public static string GetXMLString(DataTable dtXml)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // The table name is upper-cased in both the opening and closing tags, while column
            // names become element names exactly as written.
            strBuilder.AppendFormat("<{0}>", dtXml.TableName.ToUpper());
            int nRows = dtXml.Rows.Count, nCols = dtXml.Columns.Count;
            for (int i = 0; i < nRows; i++)
            {
                strBuilder.AppendFormat("<{0}>", "RD");
                for (int j = 0; j < nCols; j++)
                {
                    // Each cell goes through ToString, so a DBNull cell becomes an empty element;
                    // only the cell text is escaped, not the column name.
                    strBuilder.AppendFormat("<{0}>{1}</{0}>", dtXml.Columns[j].ColumnName, XMLDataEncode(dtXml.Rows[i][j].ToString()));
                }
                strBuilder.AppendFormat("</{0}>", "RD");
            }
            strBuilder.AppendFormat("</{0}>", dtXml.TableName.ToUpper());

            return strBuilder.ToString();
        }
        /// <summary>
        /// Replaces &amp;, &lt; and &gt; with numeric character references, handling &amp; first so
        /// the ampersands added by the later replacements are not escaped again. For example,
        /// a&lt;b&amp;c becomes a&amp;#60;b&amp;#38;c. All other characters, quotes included, pass
        /// through unchanged.
        /// </summary>
        public static string XMLDataEncode(string inputVal)
        {
            string[] inputValues = { "&", "<", ">" };
            string[] outputValues = { "&#38;", "&#60;", "&#62;" };

            for (int i = 0; i < inputValues.Length; i++)
            {
                inputVal = inputVal.Replace(inputValues[i], outputValues[i]);
            }
            return inputVal;
        }

        /// <summary>
        /// Asks the database server for its current time and formats it with the given custom
        /// pattern; yyyy-MM-dd, for instance, builds the format {0:yyyy-MM-dd}.
        /// </summary>
        public static string GetCurrectDateTime(string DateTimeFormat)
        {
            string sqltxt = "SELECT GETDATE()";
            object obj = ExecuteScaler(sqltxt, CommandType.Text);
            return String.Format("{0:" + DateTimeFormat + "}", obj);
        }

        public static string GetCDate()
        {
            string strDate = "";
            string strsql = "select getdate()";

            // The server's DateTime is turned into text in the current culture, and only the part
            // before the first space is kept, which is the date when that culture writes the date
            // before the time.
            strDate = Convert.ToString(ExecuteScaler(strsql, CommandType.Text));
            string[] arrDate = strDate.Split(' ');
            strDate = arrDate[0];

            return strDate;
        }

        /// <summary>
        /// Resolves a UID by employee code. A non-blank argument, the default 0 included, is passed
        /// to GetEmpCode; a blank one leaves the code empty. When several users share the code, the
        /// smallest UID is returned.
        /// </summary>
        public static int GetUserID(string UserID = "0")
        {
            int result = 0;
            string empCode = "";

            if (UserID.Trim() != string.Empty)
                empCode = PELNONO.Solbedex.BaseLibrary.GeneralFunction.GetEmpCode(PELNONO.Solbedex.BaseLibrary.UserEmpCodeType.Param, UserID);


            SqlParameter[] mySqlParam = new SqlParameter[1];

            mySqlParam[0] = new SqlParameter("@EmpCode", empCode);
            string s = Convert.ToString(ExecuteScaler("SELECT MIN(UID) FROM [DBO].[Users] WHERE EMP_CODE=@EmpCode", CommandType.Text, mySqlParam));
            // MIN over no rows yields NULL, which ExecuteScalar returns as DBNull and
            // Convert.ToString turns into an empty string, so an unmatched code returns 0.
            if (s != string.Empty) result = Convert.ToInt32(s);
            return result;
        }
    }
}

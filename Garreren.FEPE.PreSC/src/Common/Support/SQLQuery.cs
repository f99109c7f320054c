/*
 * Runs SQL text and stored procedures over one SqlConnection that each instance opens when
 * constructed and closes in Dispose, so all methods share it. Most query helpers read only the
 * first column and close their reader in a finally block, leaving the connection free for the next
 * command. Query methods catch errors, send the message plus the query text to logger and return a
 * default (empty string, empty list, false, 0 or null), so an error looks like an empty result.
 * CreateCommand gives a stored-procedure command on the same connection, to be given parameters
 * and passed to GetDataReader.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace Common.Support
{
    public class SQLQuery : IDisposable
    {
        /// <summary>
        /// Receives the query errors caught in this class, with the failing SQL appended to the
        /// message.
        /// </summary>
        public LogTracking logger = new LogTracking();

        private string ConnectionString = string.Empty;
        private SqlConnection conn = new SqlConnection();

		#region Constructores
		public SQLQuery ()
		{
			// A missing configuration entry makes the indexer return null, so this line throws; a
			// failed Open also propagates out of the constructor.
			conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings[Constantes.CONNECTION_STRING_NAME].ConnectionString;
			conn.Open ();
		}
        #endregion Constructores

        /// <summary>
        /// Any reader returned by GetDataReader reads through this connection, so it must be
        /// finished before this is called.
        /// </summary>
        public void Dispose()
        {
            // Closing connection
            conn.Close();
            conn.Dispose(); 
        }

        #region Public methods

        /// <summary>
        /// Gets the first value of the result set of the specified query
        /// </summary>
        /// <param name="qry"></param>
        /// <returns></returns>
        public string GetValue(string qry)
        {
            SqlDataReader rs = null;

            try
            {
                using (SqlCommand cmd = new SqlCommand(qry, conn))
                {
                    rs = cmd.ExecuteReader();
                    // Only the first column of the first row is read; a NULL there becomes an
                    // empty string through DBNull.ToString, the same as no rows or an error.
                    if (rs.Read())
                        return rs[0].ToString();
                }
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + qry + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            finally
            {
                // A SqlConnection serves one open reader at a time unless multiple active result
                // sets are enabled, so without this close the next command on conn would fail.
                if (rs != null)
                {
                    if (!rs.IsClosed)
                        rs.Close();

                    rs.Dispose();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the first value of the result set of the specified parameterized query
        /// </summary>
        private string GetValue(string qry, SqlParameter parameter)
        {
            SqlDataReader rs = null;

            try
            {
                using (SqlCommand cmd = new SqlCommand(qry, conn))
                {
                    // The caller's parameter carries the value, so the query text only needs the
                    // placeholder, such as @valor or @tabla.
                    cmd.Parameters.Add(parameter);
                    rs = cmd.ExecuteReader();
                    if (rs.Read())
                        return rs[0].ToString();
                }
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + qry + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            finally
            {
                if (rs != null)
                {
                    if (!rs.IsClosed)
                        rs.Close();

                    rs.Dispose();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the list of values on the first field of the result set of the specified query
        /// </summary>
        /// <param name="qry"></param>
        /// <returns></returns>
        public List<string> GetList(string qry)
        {
            List<string> items = new List<string>();
            SqlDataReader rs = null;

            try
            {
                using (SqlCommand cmd = new SqlCommand(qry, conn))
                {
                    rs = cmd.ExecuteReader();
                    // Rows are appended as they are read, so an error partway through still
                    // returns the rows already collected, after logging.
                    while (rs.Read())
                        items.Add(rs[0].ToString());
                }
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + qry + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            finally
            {
                if (rs != null)
                {
                    if (!rs.IsClosed)
                        rs.Close();

                    rs.Dispose();
                }
            }
            return items;
        }

        /// <summary>
        /// Executes a EXISTS query for the specified table, field and value
        /// </summary>
        /// <param name="qry"></param>
        /// <returns></returns>
        public bool Exists(string tabla, string campo, string valor)
        {
            //Ask only the very first record of the sentence.
            try
            {
                // Table and field names go into the text as given and only the value is a
                // parameter, e.g. Exists("T", "C", "x") runs SELECT TOP 1 '1' FROM T WHERE
                // C=@valor with @valor = x.
                string query = "SELECT TOP 1 '1' FROM " + tabla + " WHERE " + campo + "=@valor";
                string result = GetValue(query, new SqlParameter("@valor", valor ?? string.Empty));
                // The private GetValue logs its own errors and returns an empty string, so a
                // failed query ends here as false rather than in the catch below.
                if (result != "1")
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes a EXISTS query 
        /// </summary>
        /// <param name="qry"></param>
        /// <returns></returns>
        public bool Exists(string qry)
        {
            //Ask only the very first record of the sentence.
            SqlDataReader rs = null;
            try
            {
                using (SqlCommand cmd = new SqlCommand(qry, conn))
                {
                    rs = cmd.ExecuteReader();
                    // Any returned row counts, whatever it holds, so a query yielding a single
                    // NULL still gives true; errors give false after logging.
                    if (rs.Read())
                        return true;
                }
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + qry + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            finally
            {
                if (rs != null)
                {
                    if (!rs.IsClosed)
                        rs.Close();

                    rs.Dispose();
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the specified user table exists
        /// </summary>
        /// <param name="tabla"></param>
        /// <returns></returns>
        public bool TableExists(string tabla)
        {
            // The bracketed name is built on the server from the parameter and only a user table
            // yields 1; a null name becomes [], which resolves to no object, giving 0 and so
            // false.
            return ("1" == GetValue("IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[' + @tabla + N']') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) SELECT 1 ELSE SELECT 0", new SqlParameter("@tabla", tabla ?? string.Empty)));
        }

        public int GetCount(string countQuery)
        {
            SqlDataReader rs = null;
            try
            {
                using (SqlCommand cmd = new SqlCommand(countQuery, conn))
                {
                    rs = cmd.ExecuteReader();

                    // The first column is parsed through its string form, so a NULL (empty string)
                    // or a value outside the int range throws, is logged and yields 0, as does a
                    // result with no rows.
                    if (rs.Read())
                        return int.Parse(rs[0].ToString());
                }
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + countQuery + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
			finally
			{
                if (rs != null)
                {
                    if (!rs.IsClosed)
                        rs.Close();

                    rs.Dispose();
                }
			}
            return 0;
        }

        /// <summary>
        /// Executes the specified query
        /// </summary>
        /// <param name="qry"></param>
        /// <returns></returns>
        public bool ExecuteNonQuery(string qry)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand(qry, conn))
                    cmd.ExecuteNonQuery();

                // True means only that no exception occurred; the affected-row count is discarded,
                // so an UPDATE matching nothing still returns true.
                return true;
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + qry + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            return false;
        }

        /// <summary>
        /// Gets a DataReader for the specified query
        /// </summary>
        /// <param name="qry"></param>
        /// <returns></returns>
        public SqlDataReader GetDataReader(string qry)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand(qry, conn))
                {
                    // A reader with rows is returned open and belongs to the caller, who must
                    // close it before this instance runs another command on conn.
                    SqlDataReader dr = cmd.ExecuteReader();
                    // A reader with no rows is closed and null is returned, so the connection
                    // stays free for later commands.
                    if (dr.HasRows)
                        return dr;
                    dr.Close();
                }
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + qry + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            return null;
        }

        /// <summary>
        /// Gets a DataReader for the specified command
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public SqlDataReader GetDataReader(System.Data.Common.DbCommand command)
        {
            try
            {
                // Commands from CreateCommand already run on conn; a command of another provider
                // fails the cast, which is caught, logged and gives null.
                return (SqlDataReader)command.ExecuteReader();
            }
            catch (Exception e)
            {
                string error = e.Message + " (" + command?.ToString() + ")";
                this.logger.save2log(error, EventLogEntryType.Error, e);
            }
            return null;
        }

        /// <summary>
        /// Gets a Command object for the stored procedure
        /// </summary>
        /// <param name="StoredProcedure"></param>
        /// <returns></returns>
        public System.Data.Common.DbCommand CreateCommand(string StoredProcedure)
        {
            System.Data.Common.DbCommand dbCommand = System.Data.Common.DbProviderFactories.GetFactory("System.Data.SqlClient").CreateCommand();
            dbCommand.Connection = this.conn;
            dbCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Parameters are left to the caller; with CommandType.StoredProcedure the text is only
            // the procedure name, not an EXEC statement.
            dbCommand.CommandText = StoredProcedure;
            return dbCommand;
        }

        #endregion
    }
}

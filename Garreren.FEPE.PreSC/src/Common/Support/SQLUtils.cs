using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Common.Support
{
    public class SQLUtils
    {
        public SQLUtils() { }

        /// <summary>
        /// Runs the SQL script. If it fails, the incomplete database is dropped.
        /// </summary>
        /// <param name="oConn">Connection to the server.</param>
        /// <param name="sScript">SQL sentences for executing.</param>
        /// <param name="DDBB">Name of the database created by the script.</param>
        /// <returns>The error messages, or an empty string.</returns>
        public static string runDBScript(SqlConnection oConn, string sScript, string DDBB)
        {
            string strMsgError = string.Empty;

            try
            {
                // Opens the connection if needed and leaves it open for the caller.
                if (oConn.State != System.Data.ConnectionState.Open)
                    oConn.Open();

                SqlCommand oCom = new SqlCommand(sScript, oConn);
                oCom.ExecuteNonQuery();
            }
            catch (SqlException sqlError)
            {
                strMsgError += sqlError.Message;

                try
                {
                    // The name is bracket-escaped for the DROP and passed as a parameter for the
                    // existence check; switching to master first lets the database be dropped even
                    // when the script switched into it.
                    SqlCommand oComRollback = new SqlCommand("USE master; IF EXISTS(SELECT name FROM master.dbo.sysdatabases WHERE name = @DDBB) Drop Database [" + (DDBB ?? string.Empty).Replace("]", "]]") + "];", oConn);
                    oComRollback.Parameters.AddWithValue("@DDBB", DDBB ?? string.Empty);
                    oComRollback.ExecuteNonQuery();

                    // Messages accumulate, so a non-empty result always means the script failed.
                    strMsgError += "\r\n\r\nSe ha Eliminado la DB por estar incompleta.";
                }
                catch (SqlException sqlErrorRollback)
                {
                    // If the drop also fails, both errors are returned together with a hint to
                    // drop the database by hand.
                    strMsgError += "\r\n\r\n" + sqlErrorRollback.Message + "\r\n\r\nTip: Si existe, elimine la base de datos " + DDBB + " en forma manual.";
                }
            }
            return strMsgError;
        }

        /// <summary>
        /// Gets the Full version of the MSSQL Server. It's not meant to be used as a build
        /// version, its just a full version description (Express, Local DB, Developer edition
        /// and Release).
        /// </summary>
        public static string getSQLFullVersionName(string connStr)
        {
            string retVal = string.Empty;
            // The connection is opened outside the try, so a failure to open throws without any
            // cleanup here.
            SqlConnection connection = new SqlConnection(connStr);
            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();

            try
            {
                SqlDataReader oReader;
                // Only the first column, the readable description, is returned; the second column
                // is unused.
                string sqlFullDescriptor = "SELECT 'SQL Server '+ CAST(SERVERPROPERTY('productversion') AS VARCHAR) + ' - '+ CAST(SERVERPROPERTY('productlevel') AS VARCHAR) + ' ('+ CAST(SERVERPROPERTY('edition') AS VARCHAR) + ')', SERVERPROPERTY('productversion')";
                SqlCommand command = new SqlCommand(sqlFullDescriptor, connection);
                oReader = command.ExecuteReader();
                if (oReader.Read())
                    retVal = oReader[0].ToString();

                oReader.Close();
                connection.Close();
            }
            catch (SqlException e)
            {
                connection.Close();
                // Rethrowing with throw e resets the stack trace to this line.
                throw e;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the version number of the MSSQL Server. This is the same as filtering
        /// the Server Version and Edition fields contained in getSQLFullVersionName.
        /// </summary>
        public static int getSQLVersionNumber(string connStr)
        {
            SqlConnection connection = new SqlConnection(connStr);
            int version = 0;

            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();

            try
            {
                string strVersion = connection.ServerVersion;
                // Keeps the text before the first dot as the major version, e.g. "13.00.4001"
                // gives 13.
                strVersion = UtilsStrings.Left(strVersion, strVersion.IndexOf('.'));
                version = int.Parse(strVersion);
                connection.Close();
            }
            catch (SqlException e)
            {
                connection.Close();
                throw e;
            }

            return version;
        }

        /// <summary>
        /// Encapsulates validation of connection string, connecting to database, and try/catch block to return
        /// true if the string is valid.
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        public static bool IsValidConnectionString(string connStr)
        {
            // Any failure, including a malformed string, gives false; the connection is opened and
            // closed at once.
            try
            {
                //Trap SQL Connection Error Here
                using (var SQL_CONNECTION = new SqlConnection(connStr))
                {
                    SQL_CONNECTION.Open();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static string GetConnectionStringFromConfig()
        {
            return ConfigurationManager.ConnectionStrings[Constantes.CONNECTION_STRING_NAME].ConnectionString;
        }
    }
}

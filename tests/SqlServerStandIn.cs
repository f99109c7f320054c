using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Common;
using Xunit;

namespace Garreren.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer/sqlserver.py) on a free port for the tests of the
    /// "SqlServer" collection, points the config's connection string (Constantes.CONNECTION_STRING_NAME)
    /// at it and stops it at the end.
    /// </summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        readonly Process server;
        public string ConnectionString { get; }

        public SqlServerStandIn()
        {
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/SqlServer/sqlserver.py"));
            server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --port 0") { UseShellExecute = false, RedirectStandardOutput = true });
            ConnectionString = "Data Source=127.0.0.1," + server.StandardOutput.ReadLine() + ";User ID=sa;Password=stand-in;Encrypt=false";

            // Mono leaves the loaded configuration writable, so the entry of tests/App.config takes the port.
            ConfigurationManager.ConnectionStrings[Constantes.CONNECTION_STRING_NAME].ConnectionString = ConnectionString;
        }

        public void Dispose()
        {
            server.Kill();
            server.Dispose();
        }
    }

    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerStandIn> { }
}

/*
 * Runs the database helpers against the SQL Server process of the SqlServer collection fixture,
 * which points the configured connection string at that server. SQLQuery is built without
 * arguments throughout. The tests cover reading back rows just written, and failing calls that
 * return default values and log through Trace. They also cover a script runner that drops a
 * database whose script fails, connection-string checks, and Service filling an entity from a
 * reader. Tables and databases live on the shared server for the whole collection, and each test
 * uses its own names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Common.Entities.Base;
using Common.Support;
using Xunit;

namespace Garreren.Tests
{
    /// <summary>
    /// xUnit gives all classes of this collection one fixture instance and does not run them in
    /// parallel with each other.
    /// </summary>
    [Collection("SqlServer")]
    public class SqlHelpersTests
    {
        readonly SqlServerStandIn sql;
        public SqlHelpersTests(SqlServerStandIn sql) { this.sql = sql; }

        [Fact]
        public void SqlQueryReadsWhatItWrote()
        {
            using (var q = new SQLQuery())
            {
                Assert.True(q.ExecuteNonQuery("CREATE TABLE Clientes (Ruc NVARCHAR(11), Nombre NVARCHAR(100), Saldo DECIMAL(18,2))"));
                // The doubled quote stores the name O'Dos.
                Assert.True(q.ExecuteNonQuery("INSERT INTO Clientes VALUES ('20100066603', 'Uno', 10.5), ('20999999999', 'O''Dos', 0)"));

                Assert.Equal("Uno", q.GetValue("SELECT TOP 1 Nombre FROM [Clientes] ORDER BY Ruc"));
                // GetList returns the first column of every row as strings.
                Assert.Equal(new[] { "20100066603", "20999999999" }, q.GetList("SELECT Ruc FROM dbo.Clientes ORDER BY Ruc"));
                // The value holds an apostrophe, and the row must still be found through this
                // overload.
                Assert.True(q.Exists("Clientes", "Nombre", "O'Dos"));
                Assert.False(q.Exists("Clientes", "Nombre", "Tres"));
                // This overload takes a whole query and is true when the query returns at least
                // one row: Saldo 10.5 passes the > 5 filter, and no row passes > 50.
                Assert.True(q.Exists("SELECT 1 FROM Clientes WHERE Saldo > 5"));
                Assert.False(q.Exists("SELECT 1 FROM Clientes WHERE Saldo > 50"));
                Assert.True(q.TableExists("Clientes"));
                Assert.False(q.TableExists("Proveedores"));
                Assert.Equal(2, q.GetCount("SELECT COUNT(*) FROM Clientes"));
            }
        }

        [Fact]
        public void FailingQueriesReturnTheDefaultsAndAreLogged()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            // Trace output is captured so the logged errors can be checked; the finally block
            // removes the listener so later tests do not write into it.
            Trace.Listeners.Add(listener);
            try
            {
                using (var q = new SQLQuery())
                {
                    // Each failing call returns its type's default: empty string, empty list,
                    // false, 0 and false.
                    Assert.Equal(string.Empty, q.GetValue("SELECT Nombre FROM NoExiste1"));
                    Assert.Empty(q.GetList("SELECT Nombre FROM NoExiste2"));
                    Assert.False(q.Exists("SELECT 1 FROM NoExiste3"));
                    Assert.Equal(0, q.GetCount("SELECT COUNT(*) FROM NoExiste4"));
                    Assert.False(q.ExecuteNonQuery("DELETE FROM NoExiste5"));
                    // The same SQLQuery still answers after five failures.
                    Assert.Equal("1", q.GetValue("SELECT 1"));
                }
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            for (int i = 1; i <= 5; i++)
                Assert.Contains("[Error] no such table: NoExiste" + i, log.ToString());
        }

        [Fact]
        public void RunDBScriptRunsAScriptAndDropsTheDatabaseWhenItFails()
        {
            using (var conn = new SqlConnection(sql.ConnectionString))
            {
                // runDBScript returns an empty string when the whole script succeeds.
                Assert.Equal(string.Empty, SQLUtils.runDBScript(conn, "CREATE DATABASE Ventas; USE Ventas; CREATE TABLE Ventas_Series (Serie NVARCHAR(4)); INSERT INTO Ventas_Series VALUES ('F001');", "Ventas"));
                string error = SQLUtils.runDBScript(conn, "CREATE DATABASE Compras; USE Compras; INSERT INTO NoExiste VALUES (1);", "Compras");
                Assert.StartsWith("no such table: NoExiste", error);
                // On failure the result starts with the server's error and ends with the notice
                // that the database was dropped.
                Assert.EndsWith("Se ha Eliminado la DB por estar incompleta.", error);
            }
            using (var q = new SQLQuery())
            {
                Assert.Equal("F001", q.GetValue("SELECT Serie FROM Ventas_Series"));
                // Only Ventas remains; Compras was removed after its script failed.
                Assert.Equal(new[] { "Ventas" }, q.GetList("SELECT name FROM master.dbo.sysdatabases WHERE name IN ('Ventas', 'Compras')"));
            }
        }

        [Fact]
        public void IsValidConnectionStringTellsGoodFromBad()
        {
            Assert.True(SQLUtils.IsValidConnectionString(sql.ConnectionString));
            // Port 1 with a two-second timeout gives no reachable server. Text that is not a
            // connection string at all also yields false rather than an exception.
            Assert.False(SQLUtils.IsValidConnectionString("Data Source=127.0.0.1,1;Connect Timeout=2;User ID=sa;Password=x;Encrypt=false"));
            Assert.False(SQLUtils.IsValidConnectionString("no es una cadena de conexion"));
        }

        public class Cliente : Entity
        {
            public string Ruc { get; set; }
            /// <summary>
            /// FieldName maps Nombre to the RAZON_SOCIAL column, and the other properties match
            /// columns by their own names.
            /// </summary>
            [FieldName("RAZON_SOCIAL")] public string Nombre { get; set; }
            public decimal Saldo { get; set; }
            public bool Activo { get; set; }
            public DateTime Alta { get; set; }
            public int? Sucursal { get; set; }
        }

        class ClienteService : Service
        {
            /// <summary>
            /// This subclass method exposes Service's fillEntityOneRecord to the test.
            /// </summary>
            public Cliente Leer(IDataReader reader)
            {
                var c = new Cliente();
                fillEntityOneRecord(c, reader);
                return c;
            }
        }

        [Fact]
        public void ServiceFillsAnEntityFromAReader()
        {
            using (var q = new SQLQuery())
            {
                q.ExecuteNonQuery("CREATE TABLE Padron (Ruc NVARCHAR(11), RAZON_SOCIAL NVARCHAR(100), Saldo DECIMAL(18,2), Activo BIT, Alta DATETIME, Sucursal INT)");
                q.ExecuteNonQuery("INSERT INTO Padron VALUES (NULL, 'Comercial Uno', 12.5, 1, '2024-01-31', NULL)");
                Cliente c;
                Assert.Null(q.GetDataReader("SELECT * FROM Padron WHERE Saldo > 100")); // no rows: the next query still runs
                using (var reader = q.GetDataReader("SELECT * FROM Padron"))
                    c = new ClienteService().Leer(reader);

                Assert.Equal(string.Empty, c.Ruc); // a NULL string column gives an empty string
                Assert.Equal("Comercial Uno", c.Nombre);
                Assert.Equal(12.5m, c.Saldo);
                Assert.True(c.Activo);
                Assert.Equal(new DateTime(2024, 1, 31), c.Alta);
                // A NULL INT column maps to null on the nullable property.
                Assert.Null(c.Sucursal);
            }
        }
    }
}

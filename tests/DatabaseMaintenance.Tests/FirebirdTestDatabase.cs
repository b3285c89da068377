using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Tests
{
    /// <summary>
    /// A folder with an ACS.FDB made through embedded Firebird 3: the APPSETTINGS table the
    /// maintenance reads (DBVersion) and a CAMERAS table with three rows.
    /// </summary>
    internal sealed class FirebirdTestDatabase : IDisposable
    {
        public FirebirdTestDatabase()
        {
            Folder = Path.Combine(Path.GetTempPath(), "dbmaint-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FilePath = Path.Combine(Folder, "ACS.FDB");
        }

        public string Folder { get; }

        public string FilePath { get; }

        public string ConnectionString => new FbConnectionStringBuilder
        {
            Database = FilePath,
            ServerType = FbServerType.Embedded,
            UserID = "SYSDBA",
            Charset = "UTF8",
            Pooling = false,
            ClientLibrary = "/usr/lib/x86_64-linux-gnu/libfbclient.so.2"
        }.ConnectionString;

        public FirebirdTestDatabase Create()
        {
            FbConnection.CreateDatabase(ConnectionString);
            Execute("CREATE TABLE APPSETTINGS (SETTING_ID INTEGER NOT NULL PRIMARY KEY, VERSION INTEGER, LASTSAVED TIMESTAMP, CREATEDTIME TIMESTAMP, DBKEY VARCHAR(100), DBVALUE VARCHAR(1000))",
                    "CREATE SEQUENCE HIBERNATE_SEQUENCE",
                    "CREATE TABLE CAMERAS (ID INTEGER NOT NULL PRIMARY KEY, NAME VARCHAR(50))");
            Execute("INSERT INTO APPSETTINGS VALUES (NEXT VALUE FOR HIBERNATE_SEQUENCE, 1, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP, 'DBVersion', '387')",
                    "INSERT INTO CAMERAS VALUES (1, 'Entrance')",
                    "INSERT INTO CAMERAS VALUES (2, 'Parking')",
                    "INSERT INTO CAMERAS VALUES (3, 'Lobby')");
            return this;
        }

        public object Scalar(string sql)
        {
            using var connection = new FbConnection(ConnectionString);
            connection.Open();
            using var command = new FbCommand(sql, connection);
            return command.ExecuteScalar();
        }

        private void Execute(params string[] statements)
        {
            using var connection = new FbConnection(ConnectionString);
            connection.Open();
            using var transaction = connection.BeginTransaction();
            foreach (var sql in statements)
            {
                using var command = new FbCommand(sql, connection, transaction);
                command.ExecuteNonQuery();
            }

            transaction.Commit();
        }

        public void Dispose()
        {
            FbConnection.ClearAllPools();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}

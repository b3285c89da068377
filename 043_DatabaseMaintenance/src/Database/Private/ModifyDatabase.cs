/*
 * Blanks the ServerGUID entry in the APPSETTINGS table of a Firebird database file on a background
 * task, after checking that the file exists and that its stored DBVersion is at least 101. The
 * version check and the update run in the same transaction, so an older database is rejected
 * before anything is written.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Database.Private
{
    public class ModifyDatabase : IModifyDatabase
    {
        /// <summary>
        /// A database whose DBVersion is below this value is rejected. For example, a stored 100
        /// throws NotSupportedException, while 101 goes on to the update.
        /// </summary>
        private const int MinimumDatabaseVersionServerId = 101;

        private readonly IDatabaseTools databaseTools;

        public ModifyDatabase(IDatabaseTools databaseTools)
        {
            this.databaseTools = databaseTools;
        }

        public Task ClearServerIdAsync(string databaseFileName)
        {
            // Any exception thrown by ClearServerId is carried by the returned task rather than
            // thrown to the caller directly.
            return Task.Factory.StartNew(() => ClearServerId(databaseFileName));
        }

        private void ClearServerId(string databaseFileName)
        {
            var connectionString = databaseTools.GetConnectionString(databaseFileName);
            // The existence check comes after the connection string is built but before any
            // connection is opened.
            if (!File.Exists(databaseFileName))
                throw new FileNotFoundException("The datbase file can not be found.", databaseFileName);

            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    var dbVersion = GetDBVersion(connection, transaction);
                    if (dbVersion < MinimumDatabaseVersionServerId)
                        throw new NotSupportedException("The database version is not supported.");

                    const string sql = "UPDATE APPSETTINGS SET DBVALUE = '' WHERE DBKEY = 'ServerGUID'";
                    using (var command = new FbCommand(sql, connection, transaction))
                    {
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Only the first row is read. A missing DBVersion row gives InvalidOperationException, and
        /// a non-numeric value makes int.Parse throw FormatException.
        /// </summary>
        private static int GetDBVersion(FbConnection connection, FbTransaction transaction)
        {
            const string sql = "SELECT DBVALUE FROM APPSETTINGS WHERE DBKEY = 'DBVersion'";
            using (var command = new FbCommand(sql, connection, transaction))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var versionText = reader.GetString(0);
                        return int.Parse(versionText, CultureInfo.InvariantCulture);
                    }
                }
                throw new InvalidOperationException("Database does not contain valid DBVersion information.");
            }

        }
    }
}

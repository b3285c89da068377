/*
 * Holds connection settings that can be filled in piece by piece, and builds a connection string,
 * URI or PostgreSQL password-file content only once every setting is present. The actual
 * formatting is done by overloads inherited from the base class, which receive the individual
 * values.
 */
namespace DatabaseManagement.Connection
{
    public class CustomDatabaseConnectionInfo : DatabaseConnectionInfoBase, ICustomDatabaseConnectionInfo
    {
        public string Host { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public override string Database { get; set; }

        /// <summary>
        /// Port counts as set once it is zero or more, so a new instance stays incomplete until a
        /// port is assigned.
        /// </summary>
        public bool IsComplete =>
            Host != null
            && Port >= 0
            && Username != null
            && Password != null
            && Database != null;

        public override string GetConnectionString()
        {
            // While any setting is missing, callers get null rather than an exception.
            if (!IsComplete)
            {
                return null;
            }

            return GetConnectionString(Host, Port, Username, Password, Database);
        }

        public override string GetConnectionUri(string passwordFileName)
        {
            if (!IsComplete)
            {
                return null;
            }

            // The password file name is passed where the password would go, so the Password
            // property is not used to build the URI.
            return GetConnectionUri(Host, Port, Username, passwordFileName, Database);
        }

        public override string GetPostgreSqlPasswordFileContent()
        {
            if (!IsComplete)
            {
                return null;
            }

            return GetPostgreSqlPasswordFileContent(Password);
        }

        /// <summary>
        /// Only the database changes; a null argument yields a copy that is not complete.
        /// </summary>
        public override IDatabaseConnectionInfo CopyForDatabase(string database)
        {
            var copy = new CustomDatabaseConnectionInfo
            {
                Host = Host,
                Port = Port,
                Username = Username,
                Password = Password,
                Database = database
            };

            return copy;
        }

        /// <summary>
        /// The int.MinValue default is what makes an unset port fail the Port &gt;= 0 check in
        /// IsComplete.
        /// </summary>
        public int Port { get; set; } = int.MinValue;
    }
}

/*
 * Builds one command-line string for initializing a PostgreSQL data directory from a password
 * file, a data path and connection information. Both paths are wrapped in double quotes, while
 * user, port and host are inserted as they are; Superuser must be set, because its Username is
 * read.
 */
using DatabaseManagement.Connection;
using DatabaseManagement.Connection.Models;

namespace DatabaseManagement;

public static class InitializationArguments
{
    public static string Get(string passwordFilePath, string dataDirectoryPath, ConnectionInfo connectionInfo)
    {
        return
            $"--pwfile \"{passwordFilePath}\" " +
            $"--encoding=UTF-8 " +
            $"-A scram-sha-256 " + // This is the most secure password encryption mode, also the default in PostgreSQL.

            // Locale related.
            $"--locale-provider=builtin " +
            $"--builtin-locale=C.UTF-8 " +
            $"--lc-collate=C " +
            $"--lc-ctype=C " +
            $"--lc-messages=C " +
            $"--lc-monetary=C " +
            $"--lc-numeric=C " +
            $"--lc-time=C " +

            // Connection info.
            $"-U {connectionInfo.Superuser.Username} " +
            $"-D \"{dataDirectoryPath}\" " +
            $"--set port={connectionInfo.Port} " +
            $"--set listen_addresses={connectionInfo.Host}";
    }
}

/*
 * Runs administrative PostgreSQL statements for users, databases and tablespaces, and reads server
 * settings, over one connection the caller has already opened. Lookups bind their values as @p
 * parameters through ExecuteScalarAsync and ExecuteQueryAsync. Statements that change objects go
 * through ExecuteNonQueryAsync with {0}/{1} placeholders set inside identifier or literal quotes,
 * so each such value is first screened by ValidateNonParameterizedParameters. An optional
 * transaction, given at construction, is handed to every helper.
 */
using System.IO;
using System.Text.RegularExpressions;
using DatabaseManagement.Exceptions;
using DatabaseManagement.Security;
using DatabaseManagement.Wrappers;
using Npgsql;

namespace DatabaseManagement.Connection;

internal sealed class DatabaseAdministrationSession : IDatabaseAdministrationSession
{
    private readonly NpgsqlConnection connection;
    private readonly IRandomNumberGeneratorWrapper randomNumberGenerator;
    /// <summary>
    /// Null when built by the two-argument constructor; every helper passes it on unchanged.
    /// </summary>
    private readonly NpgsqlTransaction transaction;
    
    public DatabaseAdministrationSession(NpgsqlConnection connection, IRandomNumberGeneratorWrapper randomNumberGenerator)
    {
        this.connection = connection;
        this.randomNumberGenerator = randomNumberGenerator;
    }

    public DatabaseAdministrationSession(NpgsqlConnection connection, NpgsqlTransaction transaction, IRandomNumberGeneratorWrapper randomNumberGenerator)
    {
        this.connection = connection;
        this.transaction = transaction;
        this.randomNumberGenerator = randomNumberGenerator;
    }

    public async Task<bool> UserExistsAsync(string user, CancellationToken ct)
    {
        // The value is a bound parameter, so it needs no screening; pg_user lists only roles that
        // can log in, and the name must match exactly.
        return await ExecuteScalarAsync<bool>("SELECT EXISTS(SELECT 1 FROM pg_user WHERE usename = @p0)", ct,
                                              ("@p0", user));
    }

    public async Task CreateUserAsync(string user, string password, CancellationToken ct)
    {
        // The password is passed as a ScramSHA256Hash built with the injected random number
        // generator, the one type the screening accepts without checks, while the user name must
        // pass the string check.
        await ExecuteNonQueryAsync("CREATE USER \"{0}\" WITH LOGIN PASSWORD '{1}'", ct, user,
                                 ScramSHA256Hash.Create(password, randomNumberGenerator));
    }

    public async Task DropUserAsync(string user, CancellationToken ct)
    {
        // IF EXISTS turns an absent user into a no-op; the server still refuses to drop a role
        // that owns objects, which DropOwnedByUserAsync clears in each database.
        await ExecuteNonQueryAsync("DROP USER IF EXISTS \"{0}\"", ct, user);
    }

    // Deletes all objects in the current database that are owned by a database role.
    public async Task DropOwnedByUserAsync(string user, CancellationToken ct)
    {
        await ExecuteNonQueryAsync("DROP OWNED BY \"{0}\"", ct, user);
    }

    public async Task<IList<string>> GetDatabasesAsync(string rootUser, string searchPattern, CancellationToken ct)
    {
        const string sql = "SELECT pg_database.datname " +
                           "FROM pg_database " +
                           "JOIN pg_user ON pg_database.datdba = pg_user.usesysid " +
                           "WHERE pg_user.usename = @p0 " +
                           "AND datname LIKE @p1";

        // Only databases owned by rootUser are returned, filtered by a LIKE pattern where _ and %
        // are wildcards: "app%" matches both "app_main" and "apps".
        return (await ExecuteQueryAsync(sql, ("@p0", rootUser), ("@p1", searchPattern)))
                        .Select(x => (string)x.datname)
                        .ToList();
    }

    public async Task<IList<string>> GetAllConnectableDatabasesAsync(CancellationToken ct)
    {
        // Databases that refuse connections, such as template0, are left out.
        const string sql = "SELECT pg_database.datname " +
                           "FROM pg_database " +
                           "WHERE datallowconn = true";

        return (await ExecuteQueryAsync(sql))
                        .Select(x => (string)x.datname)
                        .ToList();
    }

    public async Task<IList<string>> GetTablespacesAsync(string rootUser, string searchPattern, CancellationToken ct)
    {
        const string sql = "SELECT pg_tablespace.spcname " +
                           "FROM pg_tablespace " +
                           "JOIN pg_user ON pg_tablespace.spcowner = pg_user.usesysid " +
                           "WHERE pg_user.usename = @p0 " +
                           "AND pg_tablespace.spcname LIKE @p1";

        return (await ExecuteQueryAsync(sql, ("@p0", rootUser), ("@p1", searchPattern)))
                        .Select(x => (string)x.spcname)
                        .ToList();
    }

    public async Task CreateDatabaseAsync(string name, string user, CancellationToken ct, string tablespace = null)
    {
        // PostgreSQL rejects CREATE DATABASE inside a transaction block, so this needs a session
        // without a transaction; if the later grant fails, the database still exists.
        if (tablespace is null)
            await ExecuteNonQueryAsync("CREATE DATABASE \"{0}\"", ct, name);
        else
            await ExecuteNonQueryAsync("CREATE DATABASE \"{0}\" WITH TABLESPACE = \"{1}\"", ct, name, tablespace);

        // The CREATE privilege lets the user create schemas in the new database.
        await ExecuteNonQueryAsync("GRANT CREATE ON DATABASE \"{0}\" TO \"{1}\"", ct, name, user);
    }

    public async Task DropPublicSchemaAsync(CancellationToken ct)
    {
        // There is no IF EXISTS, so this fails when the connected database has no public schema.
        await ExecuteNonQueryAsync("DROP SCHEMA public", ct);
    }

    public async Task<bool> DatabaseExistsAsync(string name, CancellationToken ct)
    {
        return await ExecuteScalarAsync<bool>("SELECT EXISTS(SELECT 1 FROM pg_database WHERE datname = @p0)", ct,
                                              ("@p0", name));
    }

    public async Task RenameDatabaseAsync(string name, string newName, CancellationToken ct)
    {
        // PostgreSQL refuses to rename the database the connection is bound to, so the session
        // must be on another one, such as template1.
        await ExecuteNonQueryAsync("ALTER DATABASE \"{0}\" RENAME TO \"{1}\"", ct, name, newName);
    }

    public async Task SetDatabaseTablespaceAsync(string name, string tablespace, CancellationToken ct)
    {
        // The target can't be the database this connection is bound to, and the statement can't
        // run inside a transaction block.
        await ExecuteNonQueryAsync("ALTER DATABASE \"{0}\" SET TABLESPACE \"{1}\"", ct, name, tablespace);
    }

    public async Task DropDatabaseAsync(string name, CancellationToken ct)
    {
        // IF EXISTS makes an absent database a no-op; like creation, dropping can't run in a
        // transaction block or on the connected database.
        await ExecuteNonQueryAsync("DROP DATABASE IF EXISTS \"{0}\"", ct, name);
    }

    public async Task CreateTablespaceAsync(string name, string user, DirectoryInfo path, CancellationToken ct)
    {
        // The path sits inside a quoted literal, so the screening rejects any full path containing
        // an apostrophe; the tablespace is created before the grant, so a failed grant leaves it
        // in place.
        await ExecuteNonQueryAsync("CREATE TABLESPACE \"{0}\" LOCATION '{1}'", ct, name, path);

        await ExecuteNonQueryAsync("GRANT CREATE ON TABLESPACE \"{0}\" TO \"{1}\"", ct, name, user);
    }

    public async Task<bool> TablespaceExistsAsync(string name, CancellationToken ct)
    {
        return await ExecuteScalarAsync<bool>("SELECT EXISTS(SELECT 1 FROM pg_tablespace WHERE spcname = @p0)", ct,
                                              ("@p0", name));
    }

    // Returns the default tablespace for the cluster.
    public async Task<string> GetClusterDefaultTablespaceAsync(CancellationToken ct)
    {
        // The cluster default is taken to be the tablespace that template1 lives in.
        const string sql = "SELECT pg_tablespace.spcname " +
                           "FROM pg_tablespace " +
                           "JOIN pg_database ON pg_database.dattablespace = pg_tablespace.oid " +
                           "WHERE pg_database.datname = 'template1'";

        return await ExecuteScalarAsync<string>(sql, ct);
    }

    public async Task<string> GetTablespaceLocationAsync(string name, CancellationToken ct)
    {
        return await ExecuteScalarAsync<string>("SELECT pg_tablespace_location(oid) FROM pg_tablespace WHERE spcname = @p0", ct,
                                                ("@p0", name));
    }

    public async Task RenameTablespaceAsync(string name, string newName, CancellationToken ct)
    {
        await ExecuteNonQueryAsync("ALTER TABLESPACE \"{0}\" RENAME TO \"{1}\"", ct, name, newName);
    }

    public async Task DropTablespaceAsync(string name, CancellationToken ct)
    {
        await ExecuteNonQueryAsync("DROP TABLESPACE IF EXISTS \"{0}\"", ct, name);
    }


    public async Task<IList<string>> GetAllSuperusersAsync(CancellationToken ct)
    {
        return (await ExecuteQueryAsync("SELECT rolname FROM pg_roles WHERE rolsuper"))
                        .Select(x => (string)x.rolname)
                        .ToList();
    }

    public async Task<string> GetDataDirectorySettingAsync(CancellationToken ct)
    {
        return await ExecuteScalarAsync<string>("SELECT current_setting('data_directory')", ct);
    }

    public async Task<string> GetLogDirectorySettingAsync(CancellationToken ct)
    {
        return await ExecuteScalarAsync<string>("SELECT current_setting('log_directory')", ct);
    }

    /// <summary>
    /// pg_settings gives log_rotation_size in kB.
    /// </summary>
    public async Task<long> GetLogRotationSizeSettingInBytesAsync(CancellationToken ct)
    {
        // A setting of 10240 kB is returned as 10485760 bytes; the bigint cast keeps large values
        // from overflowing during the multiplication.
        return await ExecuteScalarAsync<long>("SELECT setting::bigint * 1024 FROM pg_settings WHERE name = 'log_rotation_size'", ct);
    }

    private async Task<T> ExecuteScalarAsync<T>(string sql, CancellationToken ct, params (string, object)[] parameters)
    {
        return await connection.ExecuteScalarAsync<T>(transaction, sql, ct, parameters);
    }
        
    private async Task<IEnumerable<dynamic>> ExecuteQueryAsync(string sql, params (string, object)[] parameters)
    {
        // The query runs synchronously before the task is built, and each row is a dynamic object
        // read by column name.
        return await Task.FromResult(connection.ExecuteQuery(transaction, sql, parameters));
    }
        
    private async Task ExecuteNonQueryAsync(string sql, CancellationToken ct, params object[] parameters)
    {
        // Values are substituted into quoted slots of the SQL text rather than bound, so they are
        // screened before the statement is executed.
        ValidateNonParameterizedParameters(parameters);

        await connection.ExecuteNonQueryAsync(transaction, sql, ct, parameters);
    }

    // See 'ExecuteNonQueryAsync(..., params object[] parameters)' to see what we mean by parameters being unvalidated.
    private static void ValidateNonParameterizedParameters(params object[] parameters)
    {
        // Each value either passes its check and continues or falls through to an exception; an
        // empty list passes, as in DropPublicSchemaAsync.
        foreach (var parameter in parameters)
        {
            switch (parameter)
            {
                case string stringParameter:
                    // The whole string must match the character class, so "app_user" passes while
                    // "db1" or "my-db" fails.
                    if (Regex.IsMatch(stringParameter, "^[a-zA-z_]+$"))
                        continue;
                    break;
                
                case DirectoryInfo directoryParameter:
                    if (directoryParameter.FullName.IndexOf("'", StringComparison.Ordinal) < 0)
                        continue;
                    break;
                // Hash values pass without inspection.
                case ScramSHA256Hash:
                    continue;
            }

            // Strings and directories that failed their check end up here.
            if (parameter is string or DirectoryInfo)
                throw new InvalidParameterValueException("Invalid parameter value specified");
            
            // Any other type, an int for example, has no check and is rejected outright.
            throw new ArgumentException(string.Concat("Type ", parameter.GetType().Name, " has no associated validator"));
        }
    }
}

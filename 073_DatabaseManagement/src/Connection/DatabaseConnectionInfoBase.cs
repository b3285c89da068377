using Npgsql;

namespace DatabaseManagement.Connection;

/// <summary>
/// Formats the connection string, the libpq URI (password read from a password file) and the
/// password file line.
/// </summary>
public abstract class DatabaseConnectionInfoBase : IDatabaseConnectionInfo
{
    public abstract string Database { get; set; }

    public abstract string GetConnectionString();

    public abstract string GetConnectionUri(string passwordFileName);

    public abstract string GetPostgreSqlPasswordFileContent();

    public abstract IDatabaseConnectionInfo CopyForDatabase(string database);

    protected static string GetConnectionString(string host, int port, string username, string password, string database)
    {
        return new NpgsqlConnectionStringBuilder
        {
            Host = host,
            Port = port,
            Username = username,
            Password = password,
            Database = database
        }.ConnectionString;
    }

    /// <summary>
    /// For example "postgresql://admin@127.0.0.1:5432/postgres?passfile=%2Ftmp%2Fpw".
    /// </summary>
    protected static string GetConnectionUri(string host, int port, string username, string passwordFileName, string database)
    {
        return FormattableString.Invariant(
            $"postgresql://{Uri.EscapeDataString(username)}@{host}:{port}/{Uri.EscapeDataString(database)}?passfile={Uri.EscapeDataString(passwordFileName)}");
    }

    /// <summary>
    /// One line matching any host, port, database and user: "*:*:*:*:password", with ':' and '\'
    /// escaped as the password file format wants.
    /// </summary>
    protected static string GetPostgreSqlPasswordFileContent(string password)
    {
        return "*:*:*:*:" + password.Replace("\\", "\\\\").Replace(":", "\\:");
    }
}

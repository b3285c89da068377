namespace DatabaseManagement.Connection;

/// <summary>
/// Everything needed to reach one database: an Npgsql connection string, or a URI plus a password
/// file for the command-line tools. Incomplete information yields null.
/// </summary>
public interface IDatabaseConnectionInfo
{
    string Database { get; set; }

    string GetConnectionString();

    string GetConnectionUri(string passwordFileName);

    string GetPostgreSqlPasswordFileContent();

    IDatabaseConnectionInfo CopyForDatabase(string database);
}

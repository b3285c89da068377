namespace DatabaseManagement.Configuration;

/// <summary>
/// Folder of the PostgreSQL data: the cluster in its "data" subfolder, PostgreSqlInfo.json beside it.
/// </summary>
public interface IPostgreSqlDataLocationProvider
{
    string PostgreSqlDataPath { get; }
}

namespace DatabaseManagement.RuntimeEnvironment;

/// <summary>
/// Folder of the PostgreSQL installation; its "bin" folder holds pg_dump, pg_restore, psql and the
/// other tools.
/// </summary>
public interface IPostgreSqlInstallationLocationProvider
{
    string PostgreSqlInstallationPath { get; }
}

using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.PostgreSql
{
    /// <summary>
    /// Starts a PostgreSQL server of the installation at postgreSqlPath on the data folder for the setup's SQL.
    /// </summary>
    internal delegate IPostgreSqlExecutor PostgreSqlExecutorProvider(ISessionWrapper sessionWrapper, string postgreSqlPath, string dataDirectoryPath);
}

using System;
using DatabaseManagement.Connection;

namespace Setup.CustomActions.PostgreSql
{
    /// <summary>
    /// A PostgreSQL server started for the setup's SQL; disposing stops it.
    /// </summary>
    internal interface IPostgreSqlExecutor : IDisposable
    {
        bool ExecuteSql(string sqlCommand, CustomDatabaseConnectionInfo connectionInfo);
    }
}

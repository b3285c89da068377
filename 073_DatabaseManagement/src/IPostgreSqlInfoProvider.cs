using DatabaseManagement.Connection.Models;

namespace DatabaseManagement;

/// <summary>
/// Metadata of the local cluster (superuser, users, configuration) from PostgreSqlInfo.json.
/// </summary>
public interface IPostgreSqlInfoProvider
{
    PostgreSqlInfo Get();
}

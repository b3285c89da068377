using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Configuration;

/// <summary>
/// Null until PostgreSqlInfo.json has been read or written once.
/// </summary>
public interface IPostgreSqlInfoCache
{
    PostgreSqlInfo? CachedPostgreSqlInfo { get; set; }
}

using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Configuration;

/// <summary>
///     A cache that holds metadata for the PostgreSQL cluster TELVONEX uses.
/// </summary>
internal sealed class PostgreSqlInfoCache : IPostgreSqlInfoCache
{
    /// <summary>
    ///     Gets or sets the cached <see cref="PostgreSqlInfo" />.
    /// </summary>
    public PostgreSqlInfo? CachedPostgreSqlInfo { get; set; }
}

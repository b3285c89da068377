/*
 * Keeps one in-memory ConnectionInfo, null until ConnectionInfoService first fills it.
 */
using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Connection;

internal sealed class ConnectionInfoCache : IConnectionInfoCache
{
    public ConnectionInfo CachedConnectionInfo { get; set; }
}

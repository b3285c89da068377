/*
 * Contract for the shared slot holding cached connection information; it may hold null.
 */
using DatabaseManagement.Connection.Models;
using JetBrains.Annotations;

namespace DatabaseManagement.Connection;

public interface IConnectionInfoCache
{
    [CanBeNull]
    ConnectionInfo CachedConnectionInfo { get; set; }
}

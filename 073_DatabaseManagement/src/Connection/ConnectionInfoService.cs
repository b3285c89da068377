/*
 * Keeps the connection information in a JSON file in the configured folder and serves it through a
 * shared cache. Get fills the cache from the file on first use and hands out a copy, so callers
 * can't alter the cached object. Each change takes the lock, re-reads the file, edits that fresh
 * object, writes it as indented JSON and then makes it the cached value.
 */
using System.IO;
using DatabaseManagement.Connection.Models;
using DatabaseManagement.Wrappers;
using Newtonsoft.Json;
using Telvonex.Core.DependencyInjection;

namespace DatabaseManagement.Connection;

[SingleInstance]
public class ConnectionInfoService : IConnectionInfoService, IConnectionInfoProvider
{
    private readonly string connectionInfoFilePath;
    private readonly IFileWrapper fileWrapper;
    private readonly IConnectionInfoCache connectionInfoCache;
    /// <summary>
    /// Serializes the read-modify-write cycles; Read takes it again inside the mutators, which
    /// works because lock is reentrant for the same thread.
    /// </summary>
    private readonly object fileLock = new object();

    public ConnectionInfoService(IConnectionInfoLocationProvider connectionInfoLocationProvider, IFileWrapper fileWrapper, IConnectionInfoCache connectionInfoCache)
    {
        this.fileWrapper = fileWrapper;
        this.connectionInfoCache = connectionInfoCache;

        connectionInfoFilePath = Path.Combine(connectionInfoLocationProvider.DatabaseConnectionInfoLocation, ConnectionInfoFile.FileName);
    }

    public ConnectionInfo Get()
    {
        return (connectionInfoCache.CachedConnectionInfo ??= Read()).Copy();
    }

    public void AddUser(User user)
    {
        lock (fileLock)
        {
            var connectionInfo = Read();

            connectionInfo.Users ??= new List<User>();

            // Usernames compare ordinally, so "Admin" and "admin" are distinct; a name already
            // present returns without writing.
            if (connectionInfo.Users.Any(x => x.Username.Equals(user.Username, StringComparison.Ordinal)))
                return;

            connectionInfo.Users.Add(user);

            Update(connectionInfo);
        }
    }

    public void RemoveUser(User user)
    {
        lock (fileLock)
        {
            var connectionInfo = Read();

            // When no username matches, the file and the cache stay untouched.
            if (connectionInfo.Users?.FirstOrDefault(x => x.Username.Equals(user.Username, StringComparison.Ordinal)) is { } toRemove)
            {
                connectionInfo.Users.Remove(toRemove);

                Update(connectionInfo);
            }
        }
    }

    public void UpdatePort(int newPort)
    {
        lock (fileLock)
        {
            var connectionInfo = Read();

            connectionInfo.Port = newPort;

            Update(connectionInfo);
        }
    }

    private ConnectionInfo Read()
    {
        lock (fileLock)
        {
            return JsonConvert.DeserializeObject<ConnectionInfo>(fileWrapper.ReadAllText(connectionInfoFilePath));
        }
    }

    private void Update(ConnectionInfo connectionInfo)
    {
        fileWrapper.WriteAllText(connectionInfoFilePath, JsonConvert.SerializeObject(connectionInfo, Formatting.Indented));

        connectionInfoCache.CachedConnectionInfo = connectionInfo;
    }
}

/*
 * Opens a fresh PostgreSQL connection for each call from the given info's connection string, hands
 * it to a caller-supplied scope, and disposes it once the scope's task finishes. The transactional
 * overloads reuse the plain ones by wrapping the scope in WithTransactionAsync on the opened
 * connection. The last two methods open a connection only to test it, or empty the pool for a
 * connection string.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
namespace DatabaseManagement.Connection;
class DatabaseConnectionProvider : IDatabaseConnectionProvider
{
    public async Task WithNewConnectionAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, Task> scope, CancellationToken ct)
    {
        using var connection = new NpgsqlConnection(databaseConnectionInfo.GetConnectionString());
        await connection.OpenAsync(ct);
        // The connection is disposed after this await, so the scope must not keep it beyond its
        // own task; the token reaches only OpenAsync, not the scope.
        await scope(connection);
        
    }

 

    public async Task WithNewConnectionAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, NpgsqlTransaction, Task> scope, CancellationToken ct)
    {
        await WithNewConnectionAsync(databaseConnectionInfo,
            async (connection) => await connection.WithTransactionAsync(
                async (transaction) => await scope(connection, transaction)), ct);
    }

    public async Task<T> WithNewConnectionAsync<T>(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, Task<T>> scope, CancellationToken ct)
    {
        using var connection = new NpgsqlConnection(databaseConnectionInfo.GetConnectionString());
        await connection.OpenAsync(ct);
        return await scope(connection);
    }

  
    public async Task<T> WithNewConnectionAsync<T>(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, NpgsqlTransaction, Task<T>> scope, CancellationToken ct)
    {
       return await WithNewConnectionAsync(databaseConnectionInfo,
            async (connection) => await connection.WithTransactionAsync(
                async (transaction) => await scope(connection,transaction)),ct);
    }

    public async Task TryConnectAsync(IDatabaseConnectionInfo databaseConnectionInfo, CancellationToken ct)
    {
        using var connection = new NpgsqlConnection(databaseConnectionInfo.GetConnectionString());
        // Success means OpenAsync threw nothing; the connection is then disposed at once.
        await connection.OpenAsync(ct);
    }

    public void ClearPool(IDatabaseConnectionInfo databaseConnectionInfo)
    {
        // This connection is never opened; it only carries the connection string that ClearPool
        // uses to find the pool.
        using (var connection =new NpgsqlConnection(databaseConnectionInfo.GetConnectionString()))
        {
            NpgsqlConnection.ClearPool(connection);
        } 
    }
}

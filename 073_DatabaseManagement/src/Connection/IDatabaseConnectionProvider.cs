using Npgsql;

namespace DatabaseManagement.Connection;

/// <summary>
/// Opens a new connection for each scope and disposes it when the scope ends.
/// </summary>
public interface IDatabaseConnectionProvider
{
    Task WithNewConnectionAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, Task> scope, CancellationToken ct = default);

    Task WithNewConnectionAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, NpgsqlTransaction, Task> scope, CancellationToken ct = default);

    Task<T> WithNewConnectionAsync<T>(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, Task<T>> scope, CancellationToken ct = default);

    Task<T> WithNewConnectionAsync<T>(IDatabaseConnectionInfo databaseConnectionInfo, Func<NpgsqlConnection, NpgsqlTransaction, Task<T>> scope, CancellationToken ct = default);

    Task TryConnectAsync(IDatabaseConnectionInfo databaseConnectionInfo, CancellationToken ct = default);

    void ClearPool(IDatabaseConnectionInfo databaseConnectionInfo);
}

using System.Data.Common;
using DatabaseManagement.Connection.Models;
using DatabaseManagement.Exceptions;
using DatabaseManagement.Connection;
using Npgsql;

namespace DatabaseManagement.Administration;

/// <summary>
/// Opens superuser sessions; the connection information comes per database name from the
/// provider it is made with (the local cluster by default). Every database error is converted by
/// DbExceptionConverter before it leaves this class.
/// </summary>
public class DatabaseAdministration : IDatabaseAdministration
{
    private readonly Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider;
    private readonly IDatabaseAdministrationSessionProvider sessionProvider;

    public DatabaseAdministration(Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider, IDatabaseAdministrationSessionProvider sessionProvider)
    {
        this.databaseConnectionInfoProvider = databaseConnectionInfoProvider;
        this.sessionProvider = sessionProvider;
    }

    /// <summary>
    /// The connection is disposed when scope completes, so the session must not be kept after the
    /// returned task finishes.
    /// </summary>
    public async Task ConnectionAsync(Func<IDatabaseAdministrationSession, Task> scope, CancellationToken ct = default, string database = "template1")
    {
        // To connect to an existing database, you must specify it in the connection string. A database always exists, even if it's just an unused one like the typically always present 'template1'.

        await WithExceptionHandlingAsync(async () =>
        {
            using var connection = new NpgsqlConnection(CreateConnectionString(database));

            await connection.OpenAsync(ct); // <-- Here the IDatabaseAdministrationSession gets bound 1:1 with a database specified here.

            await scope(sessionProvider.Create(connection));
        });
    }
        
    public async Task<T> ConnectionAsync<T>(Func<IDatabaseAdministrationSession, Task<T>> scope, CancellationToken ct = default, string database = "template1")
    {
        return await WithExceptionHandlingAsync(async () =>
        {
            using var connection = new NpgsqlConnection(CreateConnectionString(database));

            await connection.OpenAsync(ct);

            return await scope(sessionProvider.Create(connection));
        });
    }

    /// <summary>
    /// Scope runs inside a single transaction via WithTransactionAsync.
    /// </summary>
    public async Task TransactionalConnectionAsync(Func<IDatabaseAdministrationSession, Task> scope, CancellationToken ct = default, string database = "template1")
    {
        await WithExceptionHandlingAsync(async () =>
        {
            using var connection = new NpgsqlConnection(CreateConnectionString(database));

            await connection.OpenAsync(ct);

            await connection.WithTransactionAsync(async transaction =>
            {
                await scope(sessionProvider.Create(connection, transaction));
            });
        });
    }

    public async Task<T> TransactionalConnectionAsync<T>(Func<IDatabaseAdministrationSession, Task<T>> scope, CancellationToken ct = default, string database = "template1")
    {
        return await WithExceptionHandlingAsync(async () =>
        {
            using var connection = new NpgsqlConnection(CreateConnectionString(database));

            await connection.OpenAsync(ct);

            return await connection.WithTransactionAsync(async transaction =>
            {
                return await scope(sessionProvider.Create(connection, transaction));
            });
        });
    }

    /// <summary>
    /// Terminates every other backend connected to the given database, for example before it is
    /// dropped or renamed.
    /// </summary>
    public async Task KillAllConnectionsAsync(string database, CancellationToken ct = default)
    {
        await WithExceptionHandlingAsync(async () =>
        {
            using (var connection = new NpgsqlConnection(CreateConnectionString(database)))
            {
                // Clearing the pool first discards idle pooled connections, which would otherwise
                // count as sessions on the database.
                NpgsqlConnection.ClearPool(connection); // Start all over again.

                await connection.OpenAsync(ct);

                const string sql = "SELECT pg_terminate_backend(pg_stat_activity.pid) " +
                                   "FROM pg_stat_activity " +
                                   "WHERE datname = current_database() " +
                                   "AND pid <> pg_backend_pid()"; // Don't kill ourselves.

                await connection.ExecuteNonQueryAsync(sql, ct);

                // Pooled connections that were just terminated server-side would fail on reuse, so
                // the pool is cleared again.
                NpgsqlConnection.ClearPool(connection); // Start all over again.
            }
        });
    }

    /// <summary>
    /// Adapts the void overload to the generic one; the returned Task value is discarded.
    /// </summary>
    private static async Task WithExceptionHandlingAsync(Func<Task> scope)
    {
        await WithExceptionHandlingAsync<Task>(async () =>
        {
            await scope();

            return Task.CompletedTask;
        });
    }

    private static async Task<T> WithExceptionHandlingAsync<T>(Func<Task<T>> scope)
    {
        try
        {
            return await scope();
        }
        catch (DbException e)
        {
            throw DbExceptionConverter.ConvertException(e);
        }
    }

    public async Task<T> ConnectionAsync<T>(ICustomDatabaseConnectionInfo connectionInfo, Func<IDatabaseAdministrationSession, Task<T>> scope, CancellationToken ct = default)
    {
        return await WithExceptionHandlingAsync(async () =>
        {
            using var connection = new NpgsqlConnection(connectionInfo.GetConnectionString());

            await connection.OpenAsync(ct);

            return await scope(sessionProvider.Create(connection));
        });
    }

    /// <summary>
    /// The database name selects which database the session is bound to.
    /// </summary>
    private string CreateConnectionString(string database)
    {
        return databaseConnectionInfoProvider(database).CopyForDatabase(database).GetConnectionString();
    }
}

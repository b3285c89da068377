/*
 * Reads connection data from a client, picks the database with a fixed full name or asks the
 * client to create one, and stores host, port, name and credentials in shared static
 * configuration. EnsureSchemaAsync then opens a connection built from that stored configuration
 * and creates the public schema, so SetConnectionStringAsync must complete first.
 */
using Lannetor.Component.Core.Data.Database.Dto;
using Lannetor.Component.Core.Data.Database.Nats.Client;
using Npgsql;
using System.Collections.Concurrent;

namespace Lannetor.Component.Core.Data.Database.Service;

/// <summary>
/// Service for database connection.
/// </summary>
public class DatabaseConnectionService: IDatabaseConnectionService
{
    private readonly IDatabaseConnectionClient _databaseConnectionClient;

    /// <summary>
    /// Constructor
    /// </summary>    
    public DatabaseConnectionService(
        IDatabaseConnectionClient databaseConnectionClient)
    {
        _databaseConnectionClient = databaseConnectionClient;
    }

    /// <inheritdoc cref="IDatabaseConnectionService.SetConnectionStringAsync"/>
    public async Task SetConnectionStringAsync()
    {
        var component = await _databaseConnectionClient.GetConnectionDataAsync();
        // Matches by exact full name; a null result means no such database is listed yet.
        var databaseName = component.Databases.Find(db => db.FullName == "telvonex_lannetor_audio_manager_pro_component_db")?.FullName;
        // Only reached when there is no match; the name returned by the create call is used
        // instead.
        databaseName ??= await _databaseConnectionClient.CreateDatabaseAsync();
        // Shared static state: later connections, including the one in EnsureSchemaAsync, build
        // their connection string from this.
        Lannetor.Component.Shared.ComponentConfiguration.DatabaseConnectionSettings = new DatabaseConnectionSettings()
        {
            Host = component.Host,
            Port = component.Port,
            DatabaseName = databaseName,
            Username = component.Username,
            Password = component.Password
        };
    }
    
    /// <inheritdoc cref="IDatabaseConnectionService.EnsureSchemaAsync"/>
    public async Task EnsureSchemaAsync()
    {
        await using var conn = new NpgsqlConnection(Lannetor.Component.Shared.ComponentConfiguration.DatabaseConnectionSettings.ToConnectionString());
        await conn.OpenAsync();
        // Create schema if it doesn't exist; no-op if it exists
        var cmd = new NpgsqlCommand { Connection = conn, CommandText = "CREATE SCHEMA IF NOT EXISTS public;" };
        await cmd.ExecuteNonQueryAsync();
        await conn.CloseAsync();
    }
}

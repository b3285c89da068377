using Npgsql;

namespace Lannetor.Component.Core.Data.Database.Dto;

/// <summary>
/// Where the component's PostgreSQL database is, as the ACS server handed it out.
/// </summary>
public class DatabaseConnectionSettings
{
    public string Host { get; set; } = "127.0.0.1";

    public int Port { get; set; } = 5432;

    public string DatabaseName { get; set; } = string.Empty;

    public string Username { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public string ToConnectionString() =>
        new NpgsqlConnectionStringBuilder
        {
            Host = Host,
            Port = Port,
            Database = DatabaseName,
            Username = Username,
            Password = Password,
        }.ConnectionString;
}

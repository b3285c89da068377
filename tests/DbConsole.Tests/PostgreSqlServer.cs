using Npgsql;

namespace DbConsole.Tests;

/// <summary>
/// The test server: PostgreSQL on 127.0.0.1:5432, superuser postgres/postgres, tools of the newest
/// /usr/lib/postgresql/N.
/// </summary>
internal static class PostgreSqlServer
{
    public const string Host = "127.0.0.1";
    public const int Port = 5432;
    public const string Username = "postgres";
    public const string Password = "postgres";

    public static string InstallationPath =>
        Directory.GetDirectories("/usr/lib/postgresql").OrderBy(path => int.Parse(Path.GetFileName(path))).Last();

    public static string ConnectionString(string database) =>
        new NpgsqlConnectionStringBuilder { Host = Host, Port = Port, Username = Username, Password = Password, Database = database, Pooling = false }.ConnectionString;

    public static void Execute(string database, params string[] statements)
    {
        using var connection = new NpgsqlConnection(ConnectionString(database));
        connection.Open();
        foreach (var sql in statements)
        {
            using var command = new NpgsqlCommand(sql, connection);
            command.ExecuteNonQuery();
        }
    }

    public static object Scalar(string database, string sql)
    {
        using var connection = new NpgsqlConnection(ConnectionString(database));
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        return command.ExecuteScalar();
    }
}

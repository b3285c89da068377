using System.Dynamic;
using System.Globalization;
using Npgsql;

namespace DatabaseManagement.Connection;

/// <summary>
/// SQL helpers on an open connection. Values go as bind parameters ("@p0"); the object[] form
/// formats identifiers into the text, which its callers validate first.
/// </summary>
internal static class NpgsqlConnectionExtensions
{
    /// <summary>
    /// Commits when the scope completes, rolls back when it throws.
    /// </summary>
    public static async Task WithTransactionAsync(this NpgsqlConnection connection, Func<NpgsqlTransaction, Task> scope)
    {
        await connection.WithTransactionAsync(async transaction =>
        {
            await scope(transaction);
            return true;
        });
    }

    public static async Task<T> WithTransactionAsync<T>(this NpgsqlConnection connection, Func<NpgsqlTransaction, Task<T>> scope)
    {
        await using var transaction = await connection.BeginTransactionAsync();
        try
        {
            var result = await scope(transaction);
            await transaction.CommitAsync();
            return result;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public static async Task ExecuteNonQueryAsync(this NpgsqlConnection connection, string sql, CancellationToken ct)
    {
        await using var command = new NpgsqlCommand(sql, connection);
        await command.ExecuteNonQueryAsync(ct);
    }

    public static async Task ExecuteNonQueryAsync(this NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, CancellationToken ct, params object[] parameters)
    {
        await using var command = new NpgsqlCommand(string.Format(CultureInfo.InvariantCulture, sql, parameters), connection, transaction);
        await command.ExecuteNonQueryAsync(ct);
    }

    public static async Task<T> ExecuteScalarAsync<T>(this NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, CancellationToken ct, params (string Name, object Value)[] parameters)
    {
        await using var command = CreateCommand(connection, transaction, sql, parameters);
        var result = await command.ExecuteScalarAsync(ct);
        return result is null or DBNull ? default : (T)result;
    }

    /// <summary>
    /// Each row becomes an object with one member per column, e.g. row.datname.
    /// </summary>
    public static IEnumerable<dynamic> ExecuteQuery(this NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, params (string Name, object Value)[] parameters)
    {
        using var command = CreateCommand(connection, transaction, sql, parameters);
        using var reader = command.ExecuteReader();
        var rows = new List<dynamic>();
        while (reader.Read())
        {
            IDictionary<string, object> row = new ExpandoObject();
            for (var i = 0; i < reader.FieldCount; i++)
                row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rows.Add(row);
        }

        return rows;
    }

    private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, (string Name, object Value)[] parameters)
    {
        var command = new NpgsqlCommand(sql, connection, transaction);
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value is null or INullValue ? DBNull.Value : value);
        return command;
    }
}

/*
 * Runs Firebird SQL against either a connection string or an existing FbTransaction. The SQL is
 * passed as several FormattableString fragments, which callers write as consecutive lines of one
 * statement. The reader variant hands a DbDataReader to a scope callback that produces the result.
 * The transaction methods run a scope callback with an FbTransaction.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Data.Common;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IDatabaseService
    {
        Task ExecuteNonQueryAsync(string connectionString, params FormattableString[] formattables);
        Task ExecuteNonQueryAsync(FbTransaction transaction, params FormattableString[] formattables);
        Task<T> ExecuteScalarAsync<T>(string connectionString, params FormattableString[] formattables);
        Task<T> ExecuteScalarAsync<T>(FbTransaction transaction, params FormattableString[] formattables);

        Task<T> ExecuteReaderAsync<T>(string connectionString, Func<DbDataReader, Task<T>> scope, params FormattableString[] formattables);

        Task TransactionAsync(string connectionString, Func<FbTransaction, Task> scope);
        Task<T> TransactionAsync<T>(string connectionString, Func<FbTransaction, Task<T>> scope);

        bool IsUsingFirebird3(string connectionString);
    }
}

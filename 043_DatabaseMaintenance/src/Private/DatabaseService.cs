/*
 * Runs SQL against Firebird by opening a connection per call, beginning a transaction and
 * disposing each connection, transaction and command when the call ends. Statements come from
 * FormattableString values that are rendered with the invariant culture and joined with "\n" into
 * one command text. Overloads that take a connection string own the whole lifecycle, while
 * overloads that take an FbTransaction use the caller's connection and leave commit and disposal
 * to the caller. Scalar and reader calls reach the database through CommandAsync, TransactionAsync
 * and ConnectionAsync, and those helpers do not commit.
 */
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Private
{
    using System;
    using System.Data.Common;
    using System.Linq;

    internal class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// This is the only method here that commits; the commit comes after the command completes,
        /// so a failing statement leaves nothing committed.
        /// </summary>
        public async Task ExecuteNonQueryAsync(string connectionString, params FormattableString[] formattables)
        {
            var statement = ToStatement(formattables);
            using (var connection = new FbConnection(connectionString))
            {
                await connection.OpenAsync();
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = new FbCommand(statement, connection, transaction))
                    {
                        await command.ExecuteNonQueryAsync();
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Uses the caller's transaction and connection and does not commit, so the caller decides
        /// whether the statement persists.
        /// </summary>
        public async Task ExecuteNonQueryAsync(FbTransaction transaction, params FormattableString[] formattables)
        {
            var statement = ToStatement(formattables);
            using (var command = new FbCommand(statement, transaction.Connection, transaction))
            {
                await command.ExecuteNonQueryAsync();
            }
        }

        public async Task<T> ExecuteScalarAsync<T>(string connectionString, params FormattableString[] formattables)
        {
            // The scalar is cast to T with no conversion, so a COUNT returned as a 64-bit value
            // fails when T is int; the transaction is disposed without a commit.
            return await CommandAsync(
                connectionString,
                async command => (T)await command.ExecuteScalarAsync(), 
                formattables);
        }

        public async Task<T> ExecuteScalarAsync<T>(FbTransaction transaction, params FormattableString[] formattables)
        {
            return await CommandAsync(
                transaction,
                                      async command => (T)await command.ExecuteScalarAsync(), 
                                      formattables);
        }

        /// <summary>
        /// The reader is handed to scope and not disposed here, and the command, transaction and
        /// connection are disposed once scope returns, so all reading must finish inside scope.
        /// </summary>
        public async Task<T> ExecuteReaderAsync<T>(
            string connectionString,
            Func<DbDataReader, Task<T>> scope,
            params FormattableString[] formattables)
        {
            return await CommandAsync(
                connectionString,
                async command =>
                {
                    DbDataReader result = await command.ExecuteReaderAsync();
                    return await scope(result);
                },
                formattables);
        }

        /// <summary>
        /// The transaction is disposed when scope returns without being committed, so scope must
        /// call Commit for its changes to last.
        /// </summary>
        public async Task TransactionAsync(
            string connectionString,
            Func<FbTransaction, Task> scope)
        {
            await ConnectionAsync(
                connectionString,
                async connection =>
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        await scope(transaction);
                    }
                });
        }

        public async Task<T> TransactionAsync<T>(
            string connectionString,
            Func<FbTransaction, Task<T>> scope)
        {
            return await ConnectionAsync(
                       connectionString,
                       async connection =>
                       {
                           using (var transaction = connection.BeginTransaction())
                           {
                               return await scope(transaction);
                           }
                       });
        }

        /// <summary>
        /// An ordinal, case-sensitive substring test on the connection string, so "firebird3_x64"
        /// does not match.
        /// </summary>
        public bool IsUsingFirebird3(string connectionString)
        {
            return connectionString.Contains("Firebird3_x64", StringComparison.Ordinal);
        }

        private static async Task ConnectionAsync(
            string connectionString,
            Func<FbConnection, Task> scope)
        {
            using (var connection = new FbConnection(connectionString))
            {
                await connection.OpenAsync();
                await scope(connection);
            }
        }

        private static async Task<T> ConnectionAsync<T>(
            string connectionString,
            Func<FbConnection, Task<T>> scope)
        {
            using (var connection = new FbConnection(connectionString))
            {
                await connection.OpenAsync();
                return await scope(connection);
            }
        }

        /// <summary>
        /// Builds the command inside TransactionAsync, so scalar and reader queries on a connection
        /// string always run in a transaction that this method never commits.
        /// </summary>
        private async Task<T> CommandAsync<T>(
            string connectionString,
            Func<FbCommand, Task<T>> scope,
            params FormattableString[] formattables)
        {
            return await TransactionAsync(
                       connectionString,
                       async transaction =>
                       {
                           using (var command = new FbCommand(ToStatement(formattables), transaction.Connection, transaction))
                           {
                               return await scope(command);
                           }
                       });
        }

        private static async Task<T> CommandAsync<T>(
            FbTransaction transaction,
            Func<FbCommand, Task<T>> scope,
            params FormattableString[] formattables)
        {
            using (var command = new FbCommand(ToStatement(formattables), transaction.Connection, transaction))
            {
                return await scope(command);
            }
        }

        /// <summary>
        /// Each part is rendered with invariant culture, so an interpolated 1.5 stays "1.5" in any
        /// locale; two parts become one text joined by "\n".
        /// </summary>
        private static string ToStatement(FormattableString[] formattables)
        {
            var statements = formattables.Select(formattable => formattable.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return string.Join("\n", statements);
        }
    }
}

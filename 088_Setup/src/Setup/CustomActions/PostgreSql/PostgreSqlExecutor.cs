/*
 * Runs SQL against a local PostgreSQL server whose lifetime matches the object. The constructor
 * starts the server on the given data directory with pg_ctl and throws if that fails, and Dispose
 * stops it again with pg_ctl. Each ExecuteSql call writes the SQL text and the password file
 * content to two temp files from the injected provider. It then runs psql with that SQL file and a
 * connection URI pointing at the password file, and disposes both files once psql has returned.
 * Every process run waits up to the configured timeout, which is five minutes when none is given.
 */
using System;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using DatabaseManagement.Connection;
using Setup.CustomActions.Util;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.PostgreSql
{
    internal sealed class PostgreSqlExecutor : IDisposable, IPostgreSqlExecutor
    {
        /// <summary>
        /// Turns content into a temporary file for one psql run; the result is disposed right after
        /// that run.
        /// </summary>
        private readonly Func<string, ISessionWrapper, IProtectedTempFile> protectedTempFileProvider;
        private readonly ISessionWrapper sessionWrapper;
        private readonly string pgCtlPath;
        private readonly string psqlPath;
        private readonly string dataDirectoryPath;
        private readonly TimeSpan processTimeout;

        private static readonly TimeSpan DefaultProcessExecutionTimeout = TimeSpan.FromMinutes(5);

        public PostgreSqlExecutor(ISessionWrapper sessionWrapper, 
            Func<string, ISessionWrapper, IProtectedTempFile> protectedTempFileProvider,
            string postgreSqlPath,
            string dataDirectoryPath, TimeSpan? processTimeout = null)
        {
            Parameter.RequiresNotNull(sessionWrapper);
            Parameter.RequiresNotNullOrWhiteSpace(dataDirectoryPath);
            Parameter.RequiresNotNullOrWhiteSpace(postgreSqlPath);

            this.protectedTempFileProvider = protectedTempFileProvider;
            this.sessionWrapper = sessionWrapper;
            this.pgCtlPath = Path.Combine(postgreSqlPath, "bin", "pg_ctl.exe");
            this.psqlPath = Path.Combine(postgreSqlPath, "bin", "psql.exe");
            this.dataDirectoryPath = dataDirectoryPath;
            // Null falls back to the five-minute default; the chosen value bounds pg_ctl start,
            // stop and every psql run.
            this.processTimeout = processTimeout ?? DefaultProcessExecutionTimeout;

            // The server is started during construction, so callers must dispose the executor to
            // stop it again.
            if (!Start())
            {
                throw new InvalidOperationException("Failed to start PostgreSQL server using pg_ctl.");
            }
        }

        /// <summary>
        /// Executes a SQL command using PostgreSQl.
        /// </summary>
        /// <param name="sqlCommand">The SQL command to execute.</param>
        /// <param name="connectionInfo">The connection information to use when executing the SQL command.</param>
        /// <returns>True, if the SQL command executed successfully, otherwise false.</returns>
        public bool ExecuteSql(string sqlCommand, CustomDatabaseConnectionInfo connectionInfo)
        {
            Parameter.RequiresNotNullOrWhiteSpace(sqlCommand);
            Parameter.RequiresNotNull(connectionInfo);

            return ExecutePsqlCommand(sqlCommand, connectionInfo);
        }

        public void Dispose()
        {
            // Stops PostgreSQL
            Stop();
        }

        private bool Start()
        {
            var pgCtlArguments = $"start --pgdata=\"{dataDirectoryPath}\"";
            return sessionWrapper.TryRunProcess(pgCtlPath, pgCtlArguments, waitForExitTimeout: processTimeout, captureOutput: true);
        }

        private bool Stop()
        {
            var pgCtlArguments = $"stop --pgdata=\"{dataDirectoryPath}\"";
            // Dispose discards this result, so a failed stop does not surface to the caller.
            return sessionWrapper.TryRunProcess(pgCtlPath, pgCtlArguments, waitForExitTimeout: processTimeout, captureOutput: true);
        }

        private bool ExecutePsqlCommand(string sqlCommand, CustomDatabaseConnectionInfo connectionInfo)
        {
            // Both temp files live until the method returns, after TryRunProcess has waited for
            // psql, so psql can read them while it runs.
            using var sqlFile = protectedTempFileProvider(sqlCommand, sessionWrapper);
            using var passwordFile = protectedTempFileProvider(connectionInfo.GetPostgreSqlPasswordFileContent(), sessionWrapper);

            // do not use password on command line for security reasons (see psql documentation)
            var arguments = Txt.I($"--dbname={connectionInfo.GetConnectionUri(passwordFile.FullName)} ",
                $"--file=\"{sqlFile.FullName}\" ",
                $"--no-password");
            // Output is not captured here, unlike the pg_ctl runs.
            return sessionWrapper.TryRunProcess(psqlPath, arguments, waitForExitTimeout: processTimeout);
        }
    }
}

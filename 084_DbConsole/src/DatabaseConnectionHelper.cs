/*
 * Builds connection settings for a command-line run. Explicit parameters win, with the locally
 * discovered PostgreSQL configuration and superuser as the fallback. The user is prompted for a
 * password when none is known, and a test connection is made before returning. The returned object
 * targets the postgres database, and BackupService later switches its Database property. Missing
 * settings, a null prompt answer and connection errors all surface as OperationFailedException.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Text;
using DatabaseManagement;
using DatabaseManagement.Connection;
using DatabaseManagement.Connection.Models;
using DbConsole.CommandLine;
using DbConsole.Console;

namespace DbConsole;

[SingleInstance]
internal class DatabaseConnectionHelper : IDatabaseConnectionHelper {
    private readonly IConsole console;
    private readonly IPostgreSqlInfoProvider postgreSqlInfoProvider;
    private readonly IDatabaseConnectionProvider databaseConnectionProvider;

    public DatabaseConnectionHelper(
        IConsole console,
        IPostgreSqlInfoProvider postgreSqlInfoProvider,
        IDatabaseConnectionProvider databaseConnectionProvider) {
        this.console = console;
        this.postgreSqlInfoProvider = postgreSqlInfoProvider;
        this.databaseConnectionProvider = databaseConnectionProvider;
    }

    public async Task<CustomDatabaseConnectionInfo> ConfigureConnectionAsync(Parameters parameters) {
        // The result may be null when the cluster configuration cannot be read. The fallbacks
        // below therefore use null-conditional access, and a missing port becomes -1.
        PostgreSqlInfo postgreSqlInfo = postgreSqlInfoProvider.GetOrDefault();
        // A username given without a password leaves Password null instead of borrowing the stored
        // superuser password, so the user is prompted below.
        CustomDatabaseConnectionInfo connectionInfo = new() {
            Database = "postgres",
            Host = parameters.Host.HasValue
                ? parameters.Host
                : postgreSqlInfo?.Configuration.Host,
            Port = parameters.Port.HasValue
                ? (int)parameters.Port.Value
                : postgreSqlInfo?.Configuration.Port ?? -1,
            Username = parameters.Username.HasValue
                ? parameters.Username.Value.Secret
                : postgreSqlInfo?.UserInfo.Superuser.Username,
            Password = parameters.Password.HasValue
                ? parameters.Password.Value.Secret
                : parameters.Username.HasValue
                    ? null
                    : postgreSqlInfo?.UserInfo.Superuser.Password
        };

        // A port of -1 from the fallback counts as missing, just like a null host or username.
        if (connectionInfo.Host == null || connectionInfo.Port < 0 || connectionInfo.Username == null) {
            throw new OperationFailedException(
                "Connection information missing. Either provide the information as parameters " +
                "or run the tool with administrative privileges " +
                "to use default connection information if available.");
        }

        if (connectionInfo.Password == null) {
            connectionInfo.Password = console.ReadMasked(Txt.I($"Password for user {connectionInfo.Username}: "));
            if (connectionInfo.Password == null) {
                throw new OperationFailedException("Password not provided for database connection");
            }
        }

        console.WriteLine(
            Txt.I($"Connecting to {connectionInfo.Host}:{connectionInfo.Port} ",
                  $"with user '{connectionInfo.Username}' ..."));

        // Only non-fatal failures are wrapped. The new message flattens the whole inner-exception
        // chain through GetAllMessages.
        try {
            await databaseConnectionProvider.TryConnectAsync(connectionInfo);
        } catch (Exception e) when (e.IsNotFatal()) {
            throw new OperationFailedException(
                Txt.I($"Could not connect to database service: {ExceptionExtensions.GetAllMessages(e)}")
            );
        }

        return connectionInfo;
    }
}

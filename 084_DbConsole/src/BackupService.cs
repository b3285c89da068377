/*
 * Runs a backup request described by parsed command-line parameters. It checks access, works out
 * which databases to back up, and confirms each one exists. It then writes an optional cluster
 * dump and one dump per database into a new subdirectory named after the run identifier.
 * BackupAsync drives this sequence and passes one connection-info object through every helper.
 * BackupDatabasesAsync changes that object's Database property on each pass, so afterwards it
 * points at the last database backed up. Validation problems throw OperationFailedException, while
 * a failed individual dump is only reported on the console and the run carries on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Text;
using CA.Core.Logging;
using DatabaseManagement;
using DatabaseManagement.Administration;
using DatabaseManagement.Backup;
using DatabaseManagement.Backup.Results;
using DatabaseManagement.Connection;
using DatabaseManagement.Connection.Models;
using DbConsole.CommandLine;
using DbConsole.Console;
using Path = System.IO.Path;

namespace DbConsole;

internal class BackupService : IBackupService {
    private readonly IConsole console;
    private readonly IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders;
    private readonly IPostgreSqlInfoProvider postgreSqlInfoProvider;
    private readonly IDatabaseAdministration databaseAdministration;
    private readonly IDatabaseBackupService databaseBackupService;

    public BackupService(IConsole console,
        IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders,
        IPostgreSqlInfoProvider postgreSqlInfoProvider,
        IDatabaseAdministration databaseAdministration,
        IDatabaseBackupService databaseBackupService) {
        this.console = console;
        this.fileSystemInfoWrapperProviders = fileSystemInfoWrapperProviders;
        this.postgreSqlInfoProvider = postgreSqlInfoProvider;
        this.databaseAdministration = databaseAdministration;
        this.databaseBackupService = databaseBackupService;
    }

    public async Task BackupAsync(CustomDatabaseConnectionInfo connectionInfo, Parameters parameters) {
        // Backing up all needs the cluster configuration twice: here, and in GetAllDatabasesAsync,
        // which reads it through Get with no null fallback. Checking here fails the run before any
        // directory is created.
        if (parameters.Backup.All && postgreSqlInfoProvider.GetOrDefault() == null) {
            throw new OperationFailedException(
                "Unable to access cluster configuration. " +
                "Ensure application is running with administrative privileges when backing up all.");
        }

        // When no output directory is given, the current working directory is used. The default is
        // written back into the parameter object itself, so callers see it afterwards.
        if (!parameters.Backup.OutputDirectory.HasValue) {
            parameters.Backup.OutputDirectory.Value = CommandLine.Path.DirectoryPath.Create(fileSystemInfoWrapperProviders, ".");
        }

        // With All set, any explicitly listed databases are ignored and the list comes from the
        // cluster users instead.
        IList<string> databases = parameters.Backup.All
            ? await GetAllDatabasesAsync(connectionInfo)
            : parameters.Backup.Databases.Value;

        // Every name is checked before anything is written, so one misspelt database stops the
        // whole run instead of leaving a partial backup set.
        await EnsureDatabasesExistAsync(connectionInfo, databases);

        // Execution.Initialize must have run before this point, or Identifier throws. Runs started
        // in different milliseconds therefore write to separate folders under the same output
        // directory.
        string targetPath = parameters.Backup.OutputDirectory.Value.CreateSubdirectory(Execution.Identifier);

        // All implies a cluster dump. Cluster alone gives a cluster dump plus any explicitly named
        // databases.
        if (parameters.Backup.All || parameters.Backup.Cluster) {
            await BackupClusterAsync(connectionInfo, targetPath);
        }

        // The list can be empty, for example with only the Cluster flag or when All finds no
        // matching database names. In that case only the cluster dump runs.
        if (databases.Count > 0) {
            // The same schema and table exclusion patterns apply to every database in the list.
            Exclude exclude = new() {
                SchemaPatterns = parameters.Backup.ExcludeSchemaPatterns.ToArray(),
                TablePatterns = parameters.Backup.ExcludeTablePatterns.ToArray()
            };

            await BackupDatabasesAsync(connectionInfo, targetPath, databases, exclude);
        }
    }

    private async Task BackupClusterAsync(CustomDatabaseConnectionInfo connectionInfo, string targetPath) {
        string filePath = Path.Combine(targetPath, BackupNameProvider.GenerateClusterBackupFileName());
        console.WriteLineAndLog(Txt.I($"Backing up cluster to '{filePath}' ..."));
        BackupClusterResult backupResult = await databaseBackupService.BackupClusterAsync(connectionInfo, filePath);
        // A failed cluster dump is logged with a FAILURE prefix but does not throw, so the
        // database dumps that follow still run.
        console.WriteLineAndLog(backupResult.Success
            ? Txt.I($"Cluster backup completed ({backupResult.ClusterInfo.Roles.Count} roles, ",
                    $"{backupResult.ClusterInfo.Tablespaces.Count} tablespaces). ",
                    $"File size {backupResult.FileSize} bytes. ",
                    $"Elapsed {backupResult.Elapsed}.")
            : Txt.I($"FAILURE: Cluster backup failed. ",
                    $"Elapsed {backupResult.Elapsed}."));
    }

    private async Task BackupDatabasesAsync(
        CustomDatabaseConnectionInfo connectionInfo, string targetPath, IList<string> databases, Exclude exclude) {
        // The count header is printed only for two or more databases. A single database goes
        // straight to its per-item line.
        if (databases.Count > 1) {
            console.WriteLine(
                Txt.I($"Backing up {databases.Count} databases..."));
        }

        foreach (string database in databases) {
            // The shared connection info is retargeted at each database in turn. The change stays
            // on the caller's object after the loop.
            connectionInfo.Database = database;
            string filePath = Path.Combine(targetPath, BackupNameProvider.GenerateDatabaseBackupFileName(database));
            console.WriteLineAndLog(Txt.I($"Backing up database '{database}' to '{filePath}' ..."));
            BackupDatabaseResult backupResult = await databaseBackupService.BackupDatabaseAsync(connectionInfo, filePath, exclude);
            console.WriteLineAndLog(backupResult.Success
                ? Txt.I($"Database backup completed. ",
                        $"File size {backupResult.FileSize} bytes. ",
                        $"Elapsed {backupResult.Elapsed}.")
                : Txt.I($"FAILURE: Database backup failed. ",
                        $"Elapsed {backupResult.Elapsed}."));
        }
    }

    /// <summary>
    /// For each cluster user, asks the server for databases matching a LIKE-style pattern of the
    /// escaped user name plus an underscore and any suffix, passing the connecting username along.
    /// For user 'app', the pattern is app\_% and matches 'app_main'. A null user list returns an
    /// empty list without opening a session.
    /// </summary>
    private async Task<IList<string>> GetAllDatabasesAsync(ICustomDatabaseConnectionInfo connectionInfo) {
        PostgreSqlInfo postgreSqlInfo = postgreSqlInfoProvider.Get();
        if (postgreSqlInfo.UserInfo.Users == null) {
            return new List<string>();
        }

        // All users are queried inside one administrative session, and their results are appended
        // in user order.
        return await databaseAdministration.ConnectionAsync(connectionInfo, async session => {
            List<string> databases = new();

            foreach (User user in postgreSqlInfo.UserInfo.Users) {
                databases.AddRange(await session.GetDatabasesAsync(
                    connectionInfo.Username, Txt.I($"{EscapeUser(user.Username)}\\_%")));
            }

            return databases;
        });
    }

    /// <summary>
    /// Opens a separate administrative connection for each database and gathers every missing name
    /// before failing, so one error lists them all. If 'a' and 'b' are both missing, the message
    /// reads: Databases does not exist: 'a', 'b'.
    /// </summary>
    private async Task EnsureDatabasesExistAsync(ICustomDatabaseConnectionInfo connectionInfo, IList<string> databases) {
        List<string> missingDatabases = new();
        foreach (string database in databases) {
            if (!await databaseAdministration.ConnectionAsync(connectionInfo, async session => await session.DatabaseExistsAsync(database))) {
                missingDatabases.Add(database);
            }
        }

        if (missingDatabases.Any()) {
            throw new OperationFailedException(
                "Database" +
                (missingDatabases.Count > 1 ? "s" : string.Empty) +
                " does not exist: " +
                string.Join(", ", missingDatabases.Select(database => "'" + database + "'"))
            );
        }
    }

    /// <summary>
    /// In a LIKE pattern a bare underscore matches any single character, so it is escaped to match
    /// literally. For example, 'my_user' becomes my\_user.
    /// </summary>
    private static string EscapeUser(string user) {
        return user.Replace("_", "\\_", StringComparison.Ordinal);
    }
}

/*
 * Uninstalls every component found under a folder, running all components at the same time. For
 * each one it parses the metadata, removes the PostgreSQL databases, tablespaces and user tied to
 * the component Id, and then runs the component's uninstall command. Each database step catches
 * its own DatabaseException and reports it to telemetry, so later steps and the uninstall command
 * still run. Components whose metadata parses to null are skipped entirely. The component Id is
 * used both as the database user name and as the prefix of the component's database and tablespace
 * names.
 */
using CA.Core.Components;
using CA.Core.Components.Metadata;
using CA.Core.Components.Metadata.Model;
using CA.Core.FileSystem;
using CA.Core.Telemetering;
using DatabaseManagement.Administration;
using DatabaseManagement.Configuration;
using DatabaseManagement.Connection.Models;
using DatabaseManagement.Exceptions;

namespace SetupActions.Components.Private;

/// Responsible for removing PostgreSQL users, databases, and tablespaces
/// AND Component with "Command" element during uninstall.
internal class ComponentSetupActions : IComponentSetupActions
{
    private readonly IInstalledComponentEnumerator installedComponentEnumerator;
    private readonly IComponentMetadataParser componentMetadataParser;
    private readonly IComponentCommandExecutor componentCommandExecutor;
    private readonly IDatabaseAdministration databaseAdministration;
    private readonly IPostgreSqlInfoService postgreSqlInfoService;
    private readonly IDirectoryWrapper directoryWrapper;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComponentSetupActions"/> class.
    /// </summary>
    /// <param name="installedComponentEnumerator">Has functionality to enumerate installed components.</param>
    /// <param name="componentMetadataParser">Has functionality to parse metadata for installed components.</param>
    /// <param name="componentCommandExecutor">Executes commands included in 'ComponentCommands'</param>
    /// <param name="databaseAdministration">Provides functionality for PostgreSQL database administration.</param>
    /// <param name="postgreSqlInfoService">Provides information about PostgreSQL.</param>
    /// <param name="directoryWrapper">A wrapper for calling static System.IO.Directory methods.</param>
    public ComponentSetupActions(
        IInstalledComponentEnumerator installedComponentEnumerator,
        IComponentMetadataParser componentMetadataParser,
        IComponentCommandExecutor componentCommandExecutor,
        IDatabaseAdministration databaseAdministration,
        IPostgreSqlInfoService postgreSqlInfoService,
        IDirectoryWrapper directoryWrapper)
    {
        this.installedComponentEnumerator = installedComponentEnumerator;
        this.componentMetadataParser = componentMetadataParser;
        this.componentCommandExecutor = componentCommandExecutor;
        this.databaseAdministration = databaseAdministration;
        this.postgreSqlInfoService = postgreSqlInfoService;
        this.directoryWrapper = directoryWrapper;
    }

    /// <summary>
    /// Select is lazy, so Task.WhenAll enumerates the directories and starts one
    /// UninstallComponentAsync task per directory. Awaiting it rethrows an exception if any task
    /// failed with an exception that was not caught and reported inside it. With no directories it
    /// completes at once.
    /// </summary>
    public async Task<int> UninstallAsync(string installedComponentsFolderPath)
    {
        await Task.WhenAll(
            this.installedComponentEnumerator.GetComponentDirectories(installedComponentsFolderPath)
                    .Select(this.UninstallComponentAsync));

        // The result is 0 whenever no exception escapes, even if individual steps were only
        // reported to telemetry.
        return 0;
    }

    /// <summary>
    /// The order is fixed: check that the user exists, drop its databases and tablespaces, drop the
    /// user, remove it from pg_hba, then run the uninstall command. The owned databases must go
    /// before the user can be dropped.
    /// </summary>
    private async Task UninstallComponentAsync(DirectoryInfo componentDirectory)
    {
        var componentMetadata = this.componentMetadataParser.ParseMetadata(componentDirectory);
        // Without metadata there is no Id and no command list, so nothing is done for this
        // directory.
        if (componentMetadata == null)
        {
            return;
        }

        // Stays false if the existence check throws, so all database cleanup is skipped but the
        // uninstall command still runs.
        var userExists = false;

        try
        {
            userExists = await this.databaseAdministration
                                   .ConnectionAsync<bool>(session => session.UserExistsAsync(componentMetadata.Id));
        }
        catch (DatabaseException e)
        {
            Telemetry.Exception(TelemetryCategory.SetupActions, e);
        }

        if (userExists)
        {
            // This has its own try block, so a failure while dropping databases or tablespaces
            // still lets the user drop be attempted.
            try
            {
                await this.DropComponentDatabaseObjectsAsync(componentMetadata.Id);
            }
            catch (DatabaseException e)
            {
                Telemetry.Exception(TelemetryCategory.SetupActions, e);
            }

            try
            {
                // If this throws a DatabaseException, the outer catch skips the pg_hba removal
                // below. The user is removed from pg_hba only after the drop succeeded.
                await this.DropUserAsync(componentMetadata.Id);

                // Remove the created user from the "pg_hba" file
                try
                {
                    // The inner catch takes any non-fatal exception. Without it, a non-database
                    // error here would escape the outer DatabaseException catch and fail this
                    // component's task.
                    postgreSqlInfoService.RemoveUser(new User { Username = componentMetadata.Id });
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Telemetry.Exception(TelemetryCategory.SetupActions, e);
                }
            }
            catch (DatabaseException e)
            {
                Telemetry.Exception(TelemetryCategory.SetupActions, e);
            }
        }

        // This is reached whatever happened in the database steps above.
        var componentCommands = ComponentCommandsConverter.ToComponentCommands(
            componentMetadata.Commands,
            componentDirectory.FullName);

        // Only ComponentCommandException is caught here; any other exception from the command
        // propagates to the Task.WhenAll in UninstallAsync.
        try
        {
            await this.componentCommandExecutor.ExecuteCommandAsync(
                componentCommands.Uninstall,
                componentMetadata.ToComponentContext(),
                CancellationToken.None);
        }
        catch (ComponentCommandException e)
        {
            Telemetry.Exception(TelemetryCategory.SetupActions, e);
        }
    }

    /// <summary>
    /// Works in one administration session, together with the superuser name. It finds databases
    /// and tablespaces whose names match the escaped Id followed by an underscore and anything
    /// else, then drops each one. For Id "my_app" the pattern is my\_app\_%, which matches
    /// "my_app_data" but not "my_app" itself or "myXapp_data".
    /// </summary>
    private async Task DropComponentDatabaseObjectsAsync(string componentId)
    {
        var superuserName = this.postgreSqlInfoService.Get().UserInfo.Superuser.Username;

        await this.databaseAdministration.ConnectionAsync(
                      async session =>
                      {
                          var databases = await session.GetDatabasesAsync(
                              superuserName,
                              EscapeComponentId(componentId) + "\\_%");

                          foreach (var database in databases)
                          {
                              // PostgreSQL refuses to drop a database that still has open
                              // connections, so they are ended first. This call goes through
                              // databaseAdministration rather than the current session.
                              await this.databaseAdministration.KillAllConnectionsAsync(database);
                              await session.DropDatabaseAsync(database);
                          }

                          var tablespaces = await session.GetTablespacesAsync(
                              superuserName,
                              EscapeComponentId(componentId) + "\\_%");

                          foreach (var database in tablespaces)
                          {
                              // The location is read before the drop because it can no longer be
                              // queried once the tablespace is gone.
                              var tablespaceDataPath = await session.GetTablespaceLocationAsync(database);
                              await session.DropTablespaceAsync(database);

                              try
                              {
                                  // Delete folder created for tablespace
                                  if (this.directoryWrapper.Exists(tablespaceDataPath) &&
                                      this.directoryWrapper.EnumerateFileSystemEntries(tablespaceDataPath).IsEmpty())
                                  {
                                      this.directoryWrapper.Delete(tablespaceDataPath);
                                  }
                              }
                              catch (Exception e) when (e.IsNotFatal())
                              {
                                  Telemetry.Exception(TelemetryCategory.SetupActions, e);
                              }
                          }
                      });
    }

    /// <summary>
    /// Ownership is per database, so the method connects to every connectable database in turn and
    /// drops what the user owns there. Only then can the role itself be dropped. If any step
    /// throws, the remaining databases and the final drop are skipped.
    /// </summary>
    private async Task DropUserAsync(string user)
    {
        // Workaround to remove all schema objects owned by a user.

        var allDatabases = await this.databaseAdministration
                                     .ConnectionAsync<IList<string>>(x => x.GetAllConnectableDatabasesAsync());

        foreach (var connectableDatabase in allDatabases)
        {
            await this.databaseAdministration.ConnectionAsync(
                          session => session.DropOwnedByUserAsync(user),
                          database: connectableDatabase);
        }

        // This runs on the default connection, after the owned objects have been cleared
        // everywhere.
        await this.databaseAdministration.ConnectionAsync(session => session.DropUserAsync(user));
    }

    /// <summary>
    /// In the name pattern an underscore matches any single character, so every underscore in the
    /// Id is prefixed with a backslash to match only itself; for example, "a_b" becomes a\_b.
    /// </summary>
    private static string EscapeComponentId(string componentId)
    {
        return componentId.Replace("_", "\\_", StringComparison.Ordinal);
    }
}

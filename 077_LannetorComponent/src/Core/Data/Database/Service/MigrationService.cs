/*
 * Copies data once from the old local database into the PostgreSQL context and then deletes the
 * old store. MigrateDatabaseToPostGreSql runs only when the old data directory exists, and it
 * brings the old schema up to date first. If any of the four new tables already holds rows, the
 * copy is skipped. Otherwise audio sessions, AAM settings, user permissions and web pages are
 * converted and added through their repositories inside one transaction on the new context. The
 * old store is removed after the commit, or straight away when the new database already has data.
 * Any failure rolls back and is rethrown as a DatabaseException.
 */
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Core.Data.Settings.Repository;
using Lannetor.Component.Core.Data.UserPermissions.Repository;
using Lannetor.Component.Core.Data.WebPages.Repository;
using Lannetor.Component.Core.Shared.Services;
using Lannetor.Component.Shared;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Data.Database.Service;

public class MigrationService(
    ComponentDatabaseContext newDatabaseContext,
    IAudioSessionRepository audioSessionRepository,
    IAamSettingsRepository aamSettingsRepository,
    IUserPermissionRepository userPermissionRepository,
    IWebPageRepository webPageRepository,
    ICryptographyService cryptoService,
    ILogger<IMigrationService> logger
    ) : IMigrationService
{
    /// <inheritdoc />
    public async Task MigrateDatabaseToPostGreSql()
    {
        // The directory's existence is the only sign that a migration is pending, because
        // RemoveOldDatabaseAsync deletes it once the migration succeeds.
        var databasePath = GetOldDatabasePath();

        if (!Directory.Exists(databasePath))
        {
            return; // Nothing to migrate.
        }

        logger.LogInformation("Migrating {AppName} database to PostgreSQL.",
            Constants.ApplicationName);
        // The await using disposes this context at the end of the method, which is after
        // RemoveOldDatabaseAsync has used it on every path.
        await using var oldDatabaseContext = new LanneTorComponentContext();

        // Apply migrations to ensure the old database schema is up to date before migrating data.
        await oldDatabaseContext.Database.MigrateAsync();

        try
        {
            // Ensure new database is empty before continuing with migration
            if (newDatabaseContext.AamSettings.Any() ||
                newDatabaseContext.AudioSession.Any() ||
                newDatabaseContext.UserPermission.Any() ||
                newDatabaseContext.WebPage.Any())
            {
                logger.LogWarning(
                    "PostgreSQL database already contains data. Removing old SQLite database.");
                // This method has not begun a transaction at this point, so this only rolls back
                // one that was already open on the injected context.
                if (newDatabaseContext.Database.CurrentTransaction != null)
                {
                    await newDatabaseContext.Database.RollbackTransactionAsync();
                }
                // The existing data is kept as it is: the old store is deleted without copying, so
                // rows are never merged into it or duplicated.
                await RemoveOldDatabaseAsync(oldDatabaseContext);
                return;
            }

            // The transaction is opened only after the emptiness check, so the early return above
            // never leaves a transaction of its own behind.
            await newDatabaseContext.Database.BeginTransactionAsync();

            // Audio sessions
            logger.LogInformation("Migrating audio sessions to PostgreSQL.");
            var audioSessions = oldDatabaseContext.AudioSessions
                .Select(audioSession => (AudioSessions.Entities.AudioSession)audioSession)
                .ToList();
            // Empty lists are skipped, so each repository is called only when there are rows to
            // add.
            if (!audioSessions.IsEmpty()) await audioSessionRepository.AddRangeAsync(audioSessions);

            // Settings
            logger.LogInformation("Migrating AAM settings to PostgreSQL.");
            var aamSettings = oldDatabaseContext.AamSettings
                .Select(setting => (Settings.Entities.AamSettings)setting)
                .ToList();
            if (!aamSettings.IsEmpty())
            {
                foreach (var setting in aamSettings)
                {
                    // The old store holds these credentials encrypted, and they are decrypted
                    // before being passed to the settings repository. Any exception raised here
                    // reaches the catch below and rolls back the whole migration.
                    setting.ApiUsername = cryptoService.Decrypt(setting.ApiUsername);
                    setting.ApiPassword = cryptoService.Decrypt(setting.ApiPassword);
                    await aamSettingsRepository.AddAamSettingsAsync(setting,
                        CancellationToken.None);
                }
            }

            // Permissions
            logger.LogInformation("Migrating user permissions to PostgreSQL.");
            var userPermissions = oldDatabaseContext.UserPermission
                .Select(userPermission =>
                    (UserPermissions.Entities.UserPermission)userPermission)
                .ToList();
            if (!userPermissions.IsEmpty()) await userPermissionRepository.AddUserPermissionsAsync(userPermissions);

            // Web pages
            logger.LogInformation("Migrating web pages to PostgreSQL.");
            var webPages = oldDatabaseContext.WebPage
                .Select(webPage => (WebPages.Entities.WebPage)webPage)
                .ToList();
            if (!webPages.IsEmpty())
            {
                foreach (var webPage in webPages)
                {
                    await webPageRepository.AddWebPageAsync(webPage);
                }
            }

            // The old store is deleted only after the commit, because deletion is not covered by
            // the transaction: a failed commit rolls back and keeps the old store for the next start.
            await newDatabaseContext.Database.CommitTransactionAsync();

            // Removal
            logger.LogInformation("Removing old {AppName} database.",
                Constants.ApplicationName);
            await RemoveOldDatabaseAsync(oldDatabaseContext);

            logger.LogInformation("Done migrating {AppName} database to PostgreSQL.",
                Constants.ApplicationName);
        }
        catch (Exception e)
        {
            if (newDatabaseContext.Database.CurrentTransaction != null)
            {
                await newDatabaseContext.Database.RollbackTransactionAsync();
            }
            // The original exception is kept as the inner exception. The old store is left in
            // place, so the next call tries the migration again.
            throw new Exceptions.DatabaseException("Could not migrate database", e);
        }
    }

    /// <summary>
    /// The same path decides whether to migrate and is deleted afterwards. It is ComponentDataPath
    /// combined with "Data".
    /// </summary>
    private static string GetOldDatabasePath()
    {
        return Path.Combine(ComponentConfiguration.ComponentDataPath, @"Data");
    }

    private async Task RemoveOldDatabaseAsync(LanneTorComponentContext oldDatabaseContext)
    {
        // The old database is dropped through its context first. The directory is then deleted
        // recursively to clear any files that remain.
        await oldDatabaseContext.Database.EnsureDeletedAsync();

        var dataPath = GetOldDatabasePath();
        if (Directory.Exists(dataPath))
        {
            try
            {
                Directory.Delete(dataPath, true);
                logger.LogInformation(
                    "Successfully removed old SQLite database directory at {DataPath}.", dataPath);
            }
            catch (Exception ex)
            {
                // A failed directory delete is only logged, so the migration still completes. If
                // the directory survives, the next call enters the migration path again.
                logger.LogWarning(ex,
                    "Failed to remove old database directory at {DataPath}. Manual cleanup may be required.",
                    dataPath);
            }
        }
    }
}

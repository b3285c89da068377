/*
 * Keeps the site connection settings row, encrypting the API username and password on each write
 * and decrypting them on read. Every public method runs its database work under one static
 * semaphore, and each exit path, including each throw, must release it exactly once, since
 * releasing a semaphore with a maximum count of one a second time throws SemaphoreFullException.
 * Cryptographic failures are sent to telemetry, logged and rethrown as SecurityException, while
 * failed saves from TrySaveChangesAsync become SettingsException or a false result. Reads and
 * updates use FirstOrDefault, so only the first row returned is touched.
 */
using System.Diagnostics.CodeAnalysis;
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Exceptions;
using Lannetor.Component.Core.Shared.Services;
using Lannetor.Component.Telemetry;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Data.Settings.Repository;

/// <summary>
/// Repository for site settings
/// </summary>
[ExcludeFromCodeCoverage]
public class AamSettingsRepository(
    ComponentDatabaseContext context,
    ICryptographyService cryptoService,
    ILogger<AamSettingsRepository> logger,
    ITelemetryService telemetryService
) : IAamSettingsRepository
{
    private readonly ComponentDatabaseContext _dbContext = context;
    private readonly ICryptographyService _cryptoService = cryptoService;
    private readonly ILogger<AamSettingsRepository> _logger = logger;
    private readonly ITelemetryService _telemetryService = telemetryService;
    /// <summary>
    /// Static with a count of one, so one settings operation runs at a time across every instance;
    /// it is separate from the semaphores in the other repositories.
    /// </summary>
    private static readonly SemaphoreSlim DbAccessSemaphore = new(1, 1);

    public AamSettings? GetAamSettings()
    {
        DbAccessSemaphore.Wait();
        AamSettings? settings;

        try
        {
            // Untracked read: the decrypted plaintext written into this object below is not seen
            // by the change tracker, so a later SaveChanges on the shared context cannot store it.
            settings = _dbContext.AamSettings.AsNoTracking().FirstOrDefault();

            // Decryption runs only when both credentials are non-empty, so after ClearCredentials
            // empties them the row comes back as is; a null result means no settings row exists.
            if (settings != null && !string.IsNullOrEmpty(settings.ApiUsername) && !string.IsNullOrEmpty(settings.ApiPassword))
            {
                settings.ApiUsername = _cryptoService.Decrypt(settings.ApiUsername);
                settings.ApiPassword = _cryptoService.Decrypt(settings.ApiPassword);
            }
        }
        catch (System.Security.Cryptography.CryptographicException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Could not decrypt Telvonex Audio Manager Pro settings from database");
            DbAccessSemaphore.Release();
            throw new System.Security.SecurityException("Could not decrypt Telvonex Audio Manager Pro settings from database");
        }
        catch
        {
            DbAccessSemaphore.Release();
            throw;
        }

        DbAccessSemaphore.Release();
        return settings;
    }

    /// <summary>
    /// Mutates the caller's object: its credentials are replaced by their encrypted form and the
    /// connection time is set to now in UTC, and that same instance is returned as the tracked
    /// entity. A save that reports failure becomes SettingsException after the semaphore is
    /// released.
    /// </summary>
    public async Task<AamSettings> AddAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken)
    {
        await DbAccessSemaphore.WaitAsync(cancellationToken);

        EntityEntry<AamSettings> insertedSettings;
        bool saveChangesSuccessful;
        try
        {
            settings.ApiUsername = _cryptoService.Encrypt(settings.ApiUsername);
            settings.ApiPassword = _cryptoService.Encrypt(settings.ApiPassword);
            settings.EstablishedConnection = DateTime.UtcNow;
            insertedSettings = _dbContext.AamSettings.Add(settings);
            saveChangesSuccessful = await TrySaveChangesAsync();
        }
        catch (System.Security.Cryptography.CryptographicException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Could not encrypt Telvonex Audio Manager Pro settings from database");
            DbAccessSemaphore.Release();
            throw new System.Security.SecurityException("Could not encrypt Telvonex Audio Manager Pro settings from database");
        }
        catch
        {
            DbAccessSemaphore.Release();
            throw;
        }

        if (!saveChangesSuccessful)
        {
            _logger.LogError("Failed to save changes after adding settings");
            DbAccessSemaphore.Release();
            throw new SettingsException("Failed to save changes after adding settings");
        }

        DbAccessSemaphore.Release();
        return insertedSettings.Entity;
    }

    public async Task<bool> RemoveAamSettingsAsync()
    {
        await DbAccessSemaphore.WaitAsync();
        bool removeSuccessful;
        try
        {
            var settings = _dbContext.AamSettings.FirstOrDefault();
            if (settings != null)
            {
                _dbContext.AamSettings.Remove(settings);
            }

            // With no row present nothing is removed and the save has no changes, so the result is
            // true; false comes only from a DbUpdateException.
            removeSuccessful = await TrySaveChangesAsync();
        }
        finally
        {
            DbAccessSemaphore.Release();
        }

        return removeSuccessful;
    }

    /// <summary>
    /// Overwrites the first stored row with the given values, re-encrypting the credentials and
    /// stamping the connection time; throws SettingsException when no row exists.
    /// </summary>
    public async Task<AamSettings> UpdateAamSettingsAsync(AamSettings settings, CancellationToken cancellationToken)
    {
        await DbAccessSemaphore.WaitAsync(cancellationToken);

        EntityEntry<AamSettings> insertedSettings;
        bool saveChangesSuccessful;
        try
        {
            // Read untracked, then attached with Update, which marks every column modified so the
            // whole row is written back.
            var databaseSettings = _dbContext.AamSettings.AsNoTracking().FirstOrDefault();

            if (databaseSettings != null)
            {
                databaseSettings.ApiUsername = _cryptoService.Encrypt(settings.ApiUsername);
                databaseSettings.ApiPassword = _cryptoService.Encrypt(settings.ApiPassword);
                databaseSettings.Url = settings.Url;
                databaseSettings.CertificateThumbprint = settings.CertificateThumbprint;
                databaseSettings.EstablishedConnection = DateTime.UtcNow;
                databaseSettings.AamSiteId = settings.AamSiteId;
                insertedSettings = _dbContext.AamSettings.Update(databaseSettings);
            }
            else
            {
                // Released before throwing; the filter on the general catch below lets this
                // SettingsException pass without a second release.
                DbAccessSemaphore.Release();
                throw new SettingsException("Could not find any settings to update.");
            }

            saveChangesSuccessful = await TrySaveChangesAsync();
        }
        catch (System.Security.Cryptography.CryptographicException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Could not encrypt Telvonex Audio Manager Pro settings from database");
            DbAccessSemaphore.Release();
            throw new System.Security.SecurityException("Could not encrypt Telvonex Audio Manager Pro settings from database");
        }
        catch (Exception exception) when (exception is not SettingsException)
        {
            DbAccessSemaphore.Release();
            throw;
        }

        if (!saveChangesSuccessful)
        {
            _logger.LogError("Failed to save changes after updating settings");
            DbAccessSemaphore.Release();
            throw new SettingsException("Failed to save changes after updating settings");
        }

        DbAccessSemaphore.Release();
        return insertedSettings.Entity;
    }

    public NonSensitiveAamSettingsDto GetNonSensitiveSettings(CancellationToken cancellationToken)
    {
        // Cancellation throws OperationCanceledException here, before the try, so the finally does
        // not release a semaphore that was never taken.
        DbAccessSemaphore.Wait(cancellationToken);

        NonSensitiveAamSettingsDto nonSensitiveSettings;
        try
        {
            // Two separate queries read the first row; with no row, ConnectedSince is null and
            // ConnectedUrl is an empty string.
            nonSensitiveSettings = new NonSensitiveAamSettingsDto
            {
                ConnectedSince = _dbContext.AamSettings.AsNoTracking().FirstOrDefault()?.EstablishedConnection,
                ConnectedUrl = _dbContext.AamSettings.AsNoTracking().FirstOrDefault()?.Url ?? string.Empty
            };
        }
        finally
        {
            DbAccessSemaphore.Release();
        }

        return nonSensitiveSettings;
    }

    /// <summary>
    /// Empties both credentials on the tracked first row while keeping the URL and other fields,
    /// and returns that row. Database failures are wrapped in SettingsException with the original
    /// as inner exception; a missing row raises SettingsException directly, which the filter lets
    /// through unwrapped. The finally releases the semaphore on every path.
    /// </summary>
    public AamSettings? ClearCredentials()
    {
        try
        {
            DbAccessSemaphore.Wait();
            var settings = _dbContext.AamSettings.FirstOrDefault();
            if (settings != null)
            {
                settings.ApiUsername = string.Empty;
                settings.ApiPassword = string.Empty;
                _dbContext.AamSettings.Update(settings);
                _dbContext.SaveChanges();
                _logger.LogInformation("Credentials cleared, other settings are preserved.");
                return settings;
            }
            else
            {
                throw new SettingsException("Tried to remove credentials, but no existing settings was found.");
            }
        }
        catch (Exception exception) when (exception is not SettingsException)
        {
            _logger.LogError(exception, "Failed to save changes after removing credential settings");
            throw new SettingsException("Failed to save changes after removing credential settings", exception);
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    /// <summary>
    /// Turns only DbUpdateException into false, after telemetry and logging; any other exception
    /// propagates to the caller's catch. It takes no lock, so callers call it while holding the
    /// semaphore.
    /// </summary>
    private async Task<bool> TrySaveChangesAsync()
    {
        try
        {
            await _dbContext.SaveChangesAsync();
        }
        catch (DbUpdateException exception)
        {
            _telemetryService.SendException(TelemetryCategory.Hosting, exception);
            _logger.LogError(exception, "Unexpected problem while saving changes to database.");
            return false;
        }

        return true;
    }
}

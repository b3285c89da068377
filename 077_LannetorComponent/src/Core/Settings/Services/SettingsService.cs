/*
 * Reads, saves and removes the AAM connection settings held by a repository, and keeps related
 * services in step. Saving passes the URL through UriUtility.EnsureHttpsPrefix and validates it,
 * then sets the telemetry site ID. If a record is already stored, it updates that record, restarts
 * the connection listener and writes an audit entry; otherwise it just inserts. Removal resets the
 * telemetry site ID before deleting. Save and remove failures are logged and rethrown as
 * SettingsException, while TryGetAamSettings reports failure through its return value.
 */
using Lannetor.Component.Properties.Translations;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Clients.Util;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Core.Data.Settings.Entities;
using Lannetor.Component.Core.Data.Settings.Repository;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Exceptions;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Telemetry;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Settings.Services;

public class SettingsService : ISettingsService
{
    private readonly IAamSettingsRepository _settingsRepository;
    private readonly IAamConnectionListener _aamConnectionListener;
    private readonly IAuditLoggingService _auditLoggingService;
    private readonly ITelemetryService _telemetryService;
    private readonly ILogger<SettingsService> _logger;

    public SettingsService(IAamSettingsRepository settingsRepository,
        IAamConnectionListener aamConnectionListener,
        IAuditLoggingService auditLoggingService,
        ITelemetryService telemetryService,
        ILogger<SettingsService> logger)
    {
        _settingsRepository = settingsRepository;
        _aamConnectionListener = aamConnectionListener;
        _auditLoggingService = auditLoggingService;
        _telemetryService = telemetryService;
        _logger = logger;
    }

    public bool TryGetAamSettings([NotNullWhen(true)] out AamSettingsDto? settings)
    {
        try
        {
            settings = _settingsRepository.GetAamSettings();
        }
        catch (SecurityException)
        {
            _logger.LogWarning("Failed to get AAM settings due to security exception, most likely decryption issue.");
            // A SecurityException while reading clears the stored credentials, and whatever
            // ClearCredentials returns becomes the result, so the method can still return true.
            settings = _settingsRepository.ClearCredentials();
        }
        catch (Exception)
        {
            // Any other read failure returns false with settings set to null.
            settings = null;
        }

        return settings != null;
    }

    public async Task<AamSettingsDto> AddAamSettingsAsync(
        AamSettingsDto aamSettings,
        string userToken,
        CancellationToken ct)
    {
        try
        {
            // The URL is prefixed before ValidateSettings runs, so the URL check sees the prefixed
            // value.
            aamSettings.Url = UriUtility.EnsureHttpsPrefix(aamSettings.Url);
            ValidateSettings(aamSettings);
            // Telemetry is updated before anything is saved, so it keeps the new site ID even if
            // the save below fails; a null site ID becomes the placeholder text.
            _telemetryService.AamSiteId = aamSettings.AamSiteId ?? "No site ID";
            var aamSettingsEntity = new AamSettings
            {
                Url = aamSettings.Url,
                ApiUsername = aamSettings.Username,
                ApiPassword = aamSettings.Password,
                CertificateThumbprint = aamSettings.CertificateThumbprint,
                AamSiteId = aamSettings.AamSiteId
            };

            // Whether a record is already stored decides between update and insert; only an update
            // restarts the listener and writes an audit entry.
            var existingSettings = _settingsRepository.GetAamSettings();
            AamSettings insertedSettings;
            if (existingSettings != null)
            {
                // existing setting, update
                insertedSettings = await _settingsRepository.UpdateAamSettingsAsync(aamSettingsEntity, ct);
                await _aamConnectionListener.RestartConnectionListenerAsync();
                await _auditLoggingService.SendAuditLogAsync(
                    userToken,
                    nameof(Localization.UpdatedConnectionSettingsToTelvonexAudioManagerPro),
                    ct: ct);
            }
            else
            {
                insertedSettings = await _settingsRepository.AddAamSettingsAsync(aamSettingsEntity, ct);
            }

            // The result is built from the stored entity, except the certificate thumbprint, which
            // comes from the input.
            return new AamSettingsDto
            {
                Url = insertedSettings.Url,
                Username = insertedSettings.ApiUsername,
                Password = insertedSettings.ApiPassword,
                CertificateThumbprint = aamSettings.CertificateThumbprint,
                AamSiteId = insertedSettings.AamSiteId
            };

        }
        catch (Exception e)
        {
            // Validation errors are caught here too, so callers receive a SettingsException that
            // wraps the original SettingsException.
            _logger.LogError(e, "Failed to add settings");
            throw new SettingsException("Failed to add settings", e);
        }
    }

    public async Task<bool> RemoveAamSettingsAsync()
    {
        try
        {
            // The site ID is reset before removal, so it stays reset even when removal throws.
            _telemetryService.AamSiteId = "No site ID";
            return await _settingsRepository.RemoveAamSettingsAsync();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to remove settings");
            throw new SettingsException("Failed to remove settings", e);
        }
    }

    public NonSensitiveAamSettingsDto? GetNonSensitiveSettings()
    {
        // Callers cannot cancel this call, because the repository always gets
        // CancellationToken.None.
        return _settingsRepository.GetNonSensitiveSettings(CancellationToken.None);
    }

    private static void ValidateSettings(AamSettingsDto settings)
    {
        // Checks run in the order URL, username, password, and the first one that fails decides
        // the message.
        if (!UriUtility.IsValidUrl(settings.Url))
            throw new SettingsException("Invalid input");

        if (settings.Username.IsEmpty())
            throw new SettingsException("Must enter a username");

        if (settings.Password.IsEmpty())
            throw new SettingsException("Must enter a password");
    }
}

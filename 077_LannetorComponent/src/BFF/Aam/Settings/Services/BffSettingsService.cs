/*
 * Reads and stores AAM connection settings for the BFF layer on top of the core settings service.
 * When nothing is stored, reads fall back to a settings object whose fields are all empty strings.
 * Adding settings first asks the target server for its info using the submitted settings. It then
 * compares the returned SiteId with the stored one. Only then does it save through the core
 * service with the caller's user token.
 */
using Lannetor.Component.Core.AamConnection.Services;
using Lannetor.Component.Core.Settings.Dto;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Shared.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Settings.Services
{
    public class BffSettingsService(ISettingsService settingsService, IOneUseAamSettingsService oneUseAamSettingsService,
        ILogger<BffSettingsService> logger) : IBffSettingsService
    {
        private readonly ISettingsService _settingsService = settingsService;
        private readonly ILogger<BffSettingsService> _logger = logger;
        private readonly IOneUseAamSettingsService _oneUseAamSettingsService = oneUseAamSettingsService;

        /// <summary>
        /// Callers cannot tell missing settings from stored settings that are blank, because both
        /// come back as empty strings.
        /// </summary>
        public AamSettingsDto GetAamSettings()
        {
            if (!_settingsService.TryGetAamSettings(out AamSettingsDto? aamSettings))
            {
                // Return empty settings if not found
                return new AamSettingsDto
                {
                    Password = string.Empty,
                    Username = string.Empty,
                    AamSiteId = string.Empty,
                    Url = string.Empty,
                    CertificateThumbprint = string.Empty
                };
            }

            return aamSettings;
        }

        public async Task<bool> AddAamSettingsAsync(AamSettingsDto settings, string userToken, CancellationToken ct = default)
        {
            try
            {
                // Any exception here stops the call before anything is saved. A CoreException from
                // this call or from the save is rewrapped below, and other exception types
                // propagate unchanged.
                var serverInfo = await _oneUseAamSettingsService.GetServerInfoAsync(settings, ct);

                if (IsSameServer(serverInfo.SiteId) == false)
                {
                    // Don't save settings if the server is different from the one that these settings target
                    return false;
                }

                // Save the SiteId to the settings
                settings.AamSiteId = serverInfo.SiteId;

                await _settingsService.AddAamSettingsAsync(settings, userToken, ct);
                return true;
            }
            catch (CoreException ex)
            {
                throw new Core.Settings.Exceptions.SettingsException("Could not add AAM Pro settings", ex);
            }
        }

        /// <summary>
        /// Returns false only when the stored and the new SiteId are both non-blank and differ. For
        /// example, stored "S1" with reported "S2" gives false and a warning, while stored "S1"
        /// with a blank reported id gives true.
        /// </summary>
        private bool IsSameServer(string? siteId)
        {
            if (!_settingsService.TryGetAamSettings(out var existingSettings))
            {
                return true; // No existing settings, so can't determine if it's the same server or not
            }

            if (string.IsNullOrWhiteSpace(siteId) || string.IsNullOrWhiteSpace(existingSettings.AamSiteId))
            {
                return true; // Can't determine if the server is different from the one these settings target, assume it's fine
            }

            if (existingSettings.AamSiteId == siteId)
            {
                return true;
            }
            else
            {
                _logger.LogWarning("Attempted to update settings to moved server, but the SiteId of the new server did not match the existing one. Existing SiteId: {ExistingSiteId}, new SiteId: {NewSiteId}", existingSettings.AamSiteId, siteId);
                return false;
            }
        }
    }
}

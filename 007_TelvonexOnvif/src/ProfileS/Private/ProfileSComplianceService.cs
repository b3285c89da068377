/*
 * Decides whether an ONVIF device counts as Profile S (streaming) compliant by looking for the
 * exact Profile S streaming scope URI among the scopes it advertises. A server admin flag that
 * allows unsupported third-party devices overrides the check, and then every device passes. The
 * async overload fetches the device's scope strings through the device service, turns each into a
 * Uri, passes them to the synchronous overload and logs the result.
 */
namespace Telvonex.Onvif.ProfileS.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CA.Core.ApplicationSettings;
    using Telvonex.Core.Logging;
    using Telvonex.Onvif.Devices;

    internal class ProfileSComplianceService : IProfileSComplianceService
    {
        private const string OnvifWwwOnvifOrgProfileStreaming = "onvif://www.onvif.org/Profile/Streaming";
        private readonly IOnvifDeviceService onvifDeviceService;

        /// <summary>
        /// The settings object is fetched once, when the instance is created; the flag is read from
        /// it again on every check.
        /// </summary>
        private readonly IServerAdminSettings serverSettings = SettingsService.Get<IServerAdminSettings>();

        public ProfileSComplianceService(IOnvifDeviceService onvifDeviceService)
        {
            this.onvifDeviceService = onvifDeviceService;
        }

        public bool IsProfileSCompliant(IReadOnlyCollection<Uri> scopes)
        {
            // The override is checked before the null test, so even a null scope collection passes
            // while the flag is set.
            if (this.IsUnsupportedThirdPartyDevicesAllowed())
            {
                return true;
            }

            if (scopes == null)
            {
                return false;
            }

            // Only an exact URI match counts; a scope that extends the streaming URI with further
            // path segments is not accepted.
            return scopes.Contains(new Uri(OnvifWwwOnvifOrgProfileStreaming));
        }

        public async Task<bool> IsProfileSCompliantAsync(OnvifDevice device, CancellationToken ct)
        {
            if (this.IsUnsupportedThirdPartyDevicesAllowed())
            {
                Log.Debug("Override profile S compliance check since registry flag AllowUnsupportedThirdPartyDevices is set.");
                return true;
            }

            var scopes = await this.onvifDeviceService.GetScopesAsync(device, ct);
            // Constructing each Uri throws UriFormatException if the device reports a scope that
            // is not an absolute URI.
            var result = this.IsProfileSCompliant(scopes.Select(scope => new Uri(scope)).ToList().AsReadOnly());

            Log.Debug($"{device} ONVIF Profile S compliant: {result}");

            return result;
        }

        private bool IsUnsupportedThirdPartyDevicesAllowed()
        {
            // An unset flag (null) is treated as false, so compliance is then really checked.
            return this.serverSettings.GetAllowUnsupportedThirdPartyDevices().GetValueOrDefault();
        }
    }
}

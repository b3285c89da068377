using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.LicenseHandlingNew
{
    /// <summary>
    /// Used as the statuses of the license.
    /// </summary>
    public enum LicenseStatus
    {
        /// <summary>
        /// Unlicensed is the default value of this enum, so an unset status reads as unlicensed.
        /// </summary>
        Unlicensed,
        Trial,
        ResyncGrace,
        LicenseGrace,
        Licensed,
        /// <summary>
        /// Kept last so the numeric values of the earlier states stay as they are.
        /// </summary>
        SoftUnlicensed
    }
    
    /// <summary>
    /// License information per server, raising events when it changes or when all of it is removed.
    /// LicenseInformation returns what is held now without a server call, while the async methods
    /// go to the server. Start and Stop bound the tracking.
    /// </summary>
    public interface ILicenseInformationService
    {
        event EventHandler<LicenseInformationChangedEventArgs> LicenseInformationChanged;
        event EventHandler LicenseInformationsRemoved;

        IEnumerable<LicenseInformation> LicenseInformation { get; }

        Task<LicenseInformation> GetLicenseInformationAsync(ServerId serverId, CancellationToken ct);
        
        Task ResyncLicenseInformationAsync(ServerId serverId, CancellationToken ct);

        Task ImportLicenseFileAsync(ServerId serverId, string licenseFileContents, CancellationToken ct);

        /// <summary>
        /// Checks if a device is licensed for the current user.
        /// </summary>
        /// <param name="deviceApiMode">The device api mode.</param>
        /// <param name="deviceServerId">The device server identifier.</param>
        /// <returns>If device licensed or not.</returns>
        bool IsDeviceLicensed(ApiModeDto deviceApiMode, ServerId deviceServerId);

        /// <summary>
        /// Only licenses that carry an end time, for warnings about expiry.
        /// </summary>
        IReadOnlyList<LicenseInformation> GetLicensesWithEndTime();

        void Start();
        void Stop();
    }
}

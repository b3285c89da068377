namespace Client.Configuration.GeneralTab.LicenseHandling {
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common.LicenseHandling;

    /// <summary>
    /// Service to get a cache of devices per server.
    /// </summary>
    public interface ILicenseSimpleDeviceCache {     
        /// <summary>
        /// Check if any devices were found when <see cref="RefreshAsync"/> was called
        /// </summary>
        bool HasDevices { get; }

        /// <summary>
        /// Replaces the cached devices for one server and updates HasDevices.
        /// </summary>
        Task RefreshAsync(ServerId serverId, CancellationToken ct);

        /// <summary>
        /// Returns a list because one identifier may match more than one device.
        /// </summary>
        IList<Device> GetDevice(string deviceIdentifier);        
    }
}

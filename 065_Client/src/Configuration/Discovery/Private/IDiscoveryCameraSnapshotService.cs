using System.Threading.Tasks;

namespace Client.Configuration.Discovery.Private
{
    /// <summary>
    /// Fetches preview snapshots for discovered devices; the result is stored in
    /// <see cref="DiscoveredDevice.Snapshot"/>.
    /// </summary>
    internal interface IDiscoveryCameraSnapshotService
    {
        /// <summary>
        /// Starts fetching the snapshot of the device.
        /// </summary>
        Task StartRetrievingSnapshotAsync(DiscoveredDevice device);

        /// <summary>
        /// Cancels a running fetch for the device; its snapshot stays null.
        /// </summary>
        void CancelRequest(DiscoveredDevice device);
    }
}

using System.Threading.Tasks;

namespace Client.Discovery.Private
{
    /// <summary>
    /// Fetches preview snapshots for the devices the add-devices page discovered; the result is
    /// stored in <see cref="DiscoveredDevice.Snapshot"/>.
    /// </summary>
    internal interface IDiscoveryCameraSnapshotService
    {
        Task StartRetrievingSnapshotAsync(DiscoveredDevice device);

        void CancelRequest(DiscoveredDevice device);
    }
}

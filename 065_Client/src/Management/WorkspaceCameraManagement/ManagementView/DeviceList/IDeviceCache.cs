using System;
using System.Threading.Tasks;
using Client.Management.Common.AggregatedCache;



namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    /// <summary>
    /// Cache of devices aggregated over the connected servers.
    /// </summary>
    public interface IDeviceCache : IAggregatedCache
    {
        /// <summary>
        /// Occurs when the value of <see cref="IsCommunicatingWithAnyServer"/> has changed.
        /// </summary>
        event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged;

        /// <summary>
        /// Collection the device list binds to.
        /// </summary>
        ObservableDeviceCollection Devices { get; }

        /// <summary>
        /// Gets a value indicating whether we are currently communicating with any server.
        /// </summary>
        /// <remarks>
        /// This is particularly interesting when we are waiting for operations for discovering devices etc.
        /// </remarks>
        /// <see cref="IsCommunicatingWithAnyServerChanged"/>
        bool IsCommunicatingWithAnyServer { get; }

        /// <summary>
        /// Refreshes Devices from the servers; callers await it to know when the refresh ends.
        /// </summary>
        Task UpdateAsync();
    }
}

namespace Client.Management.DeviceManagement.List.DeviceList;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Devices;
using Client.Management.Common.AggregatedCache;

/// <summary>
/// Represents a device cache that handles multiple servers.
/// </summary>
public interface IDeviceCache : IAggregatedCache
{
    /// <summary>
    /// Occurs when the boolean value IsCommunicatingWithAnyServer has changed.
    /// </summary>
    event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged;

    /// <summary>
    /// Gets the devices. This list may include other server objects than the connected ones.
    /// </summary>
    ObservableDeviceCollection Devices { get; }

    /// <summary>
    /// Indicates whether it is communicating with any server or not.
    /// </summary>
    bool IsCommunicatingWithAnyServer { get; }

    /// <summary>
    /// Fetches the devices of every connected server again; callers await it to know when the refresh ends.
    /// </summary>
    Task UpdateAsync();
}

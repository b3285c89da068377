namespace Client.Management.AssignIP;

using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Management.Common.Devices;

/// <summary>
/// IP assignment checks that run against a given server. Each method takes an owner window so it
/// can show progress or error dialogs while the network is queried. Count bounds how many free
/// addresses are looked for in the range, so fewer may come back when the range runs short. The two
/// discovery methods return true only if a discoverable device is found.
/// </summary>
public interface IIPSettingsService
{
    /// <summary>
    /// Finds free addresses.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="serverId">The server identifier.</param>
    /// <param name="ipAddressRange">The IP address range.</param>
    /// <param name="count">The count.</param>
    /// <param name="subnetMask">The subnet mask.</param>
    /// <returns>List of free addresses.</returns>
    Task<IList<string>> FindFreeAddressesAsync(Window owner, ServerId serverId, string ipAddressRange, int count, string subnetMask);

    /// <summary>
    /// Determines whether [is address available asynchronous].
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="serverId">The server identifier.</param>
    /// <param name="ipAddress">The IP address.</param>
    /// <returns>True if address is available, otherwise false.</returns>
    Task<bool> IsAddressAvailableAsync(Window owner, ServerId serverId, string ipAddress);

    /// <summary>
    /// Finds a device discoverable.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="serverId">The server identifier.</param>
    /// <param name="device">The device model.</param>
    /// <returns>True if discoverable device found, otherwise false.</returns>
    Task<bool> FindDiscoverableDeviceAsync(Window owner, ServerId serverId, DeviceModel device);

    /// <summary>
    /// Finds all devices discoverable.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="serverId">The server identifier.</param>
    /// <param name="devices">The devices.</param>
    /// <returns>True if discoverable device found, otherwise false.</returns>
    Task<bool> FindDiscoverableDevicesAsync(Window owner, ServerId serverId, IList<DeviceModel> devices);
}

namespace Client.Management.AssignIP
{
    using System.Collections.Generic;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Client.Management.Common.Devices;

    /// <summary>
    /// Interface for IPSettings
    /// </summary>
    public interface IIPSettings
    {
        /// <summary>
        /// Finds a number of free addresses in a given range.
        /// </summary>
        /// <param name="owner">The owner of any dialogs that may appear.</param>
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <param name="ipAddressRange">The range on which to search. For example 192.168.0.255</param>
        /// <param name="count">Number of addresses to find.</param>
        /// <param name="subnetMask">The subnet mask. For example 255.255.255.0</param>
        /// <returns>
        /// List of found addresses. Count of items in list may vary from number specified counted 
        /// in <paramref name="count"/>. This can for example be due to the fact that there were not
        /// enough free addresses in the range.
        /// List may be empty if nothing is found.
        /// </returns>
        IList<string> FindFreeAddresses(Window owner, ServerId serverId, string ipAddressRange, int count, string subnetMask);

        /// <summary>
        /// Determines if the address is available.
        /// </summary>
        /// <param name="owner">The owner of any dialogs that may appear.</param>
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <param name="ipAddress">The ip-address to check.</param>
        /// <returns>True if it is.</returns>
        bool IsAddressAvailable(Window owner, ServerId serverId, string ipAddress);

        /// <summary>
        /// Tries to determine if it is possible to use a device for various things.
        /// Logs in to the device using the default credentials. If not possible
        /// will also take into account any stored passwords. If not possible
        /// to log in will prompt the user to input passwords for the device.
        /// </summary>
        /// <param name="owner">The owner of any dialogs that may appear.</param>
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <param name="device">The device to find</param>
        /// <returns>True if it is found and we were able to gain access to it.</returns>
        bool FindDiscoverableDevice(Window owner, ServerId serverId, DeviceDO device);

        /// <summary>
        /// Tries to determine if it is possible to use a number of devices for various things.
        /// Logs in to the device using the default credentials. If not possible
        /// will also take into account any stored passwords. If not possible
        /// to log in will prompt the user to input passwords for the device.
        /// </summary>
        /// <param name="owner">The owner of any dialogs that may appear.</param>
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <param name="devices">The list of devices to find</param>
        /// <returns>True if any devices found.</returns>
        bool FindDiscoverableDevices(Window owner, ServerId serverId, IList<DeviceDO> devices);
    }
}

using System;
using Telvonex.Core.Diagnostics;
using Telvonex.UI.Mvvm;
using Client.Common.DeviceBrowser.Private.UI;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.DeviceBrowser
{
    /// <summary>
    /// Device picking for callers that need one device chosen by the user, filtered by a predicate
    /// over device view models.
    /// </summary>
    public interface IDeviceBrowserService
    {
        /// <summary>
        /// Return true if there is any devices obtainable with the predicate.
        /// </summary>
        /// <param name="predicate">Predicate to filter.</param>
        bool HasDevices(Func<DeviceViewModel, bool> predicate);

        /// <summary>
        /// Shows the select device dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dialogTitle">The dialog title.</param>
        /// <param name="filterPredicate">To filter the device</param>
        /// <param name="initialSelectedDevice">Initially selected device</param>
        /// <returns>The selected camera or null.</returns>
        ManageableDeviceDto ShowSelectDeviceDialog(IViewModelBase owner, string dialogTitle, Func<DeviceViewModel, bool> filterPredicate, ManageableDeviceDto initialSelectedDevice = null);
    }
}

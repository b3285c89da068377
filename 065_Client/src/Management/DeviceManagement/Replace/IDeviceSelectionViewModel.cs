namespace Client.Management.DeviceManagement.Replace
{
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using CA.Core.Properties;
    using Client.Common;
    using Client.Common.Cache.Cameras;
    using Client.Common.Telemetering;
    using Client.Common.UI.Wizard;
    using Client.Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// What callers use of <see cref="DeviceSelectionViewModel"/>.
    /// </summary>
    internal interface IDeviceSelectionViewModel : IWizardPage<ReplaceWizardState>
    {
        IConcurrentObservableCollection<DeviceSelectionDeviceViewModel> Devices { get; set; }

        DeviceSelectionDeviceViewModel SelectedDevice { get; set; }

        DeviceSelectionDeviceViewModel DeviceBeingReplaced { get; set; }

        bool IsFetchingDevices { get; set; }

        bool ShowNoCompatibleDevicesText { get; set; }

        string ReplaceableDevices { get; }
    }
}

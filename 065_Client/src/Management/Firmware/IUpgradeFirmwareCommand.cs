namespace Client.Management.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.Firmware;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Application.Jobs;
    using Client.Application.Settings;
    using Client.Common.Firmware;
    using Client.Common.Telemetering;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Management.Firmware.Private.UI;
    using Client.Management.Firmware.Private.Upgrade;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.UpgradeFirmware;
    using DeviceViewModel = Client.Management.DeviceManagement.List.DeviceList.DeviceViewModel;
    using FirmwareSource = WindowsClientApi.DeviceHandling.UpgradeFirmware.FirmwareSource;

    /// <summary>
    /// What callers use of <see cref="UpgradeFirmwareCommand"/>.
    /// </summary>
    internal interface IUpgradeFirmwareCommand : System.Windows.Input.ICommand
    {
        Task ShowUpgradeFirmwareAsync(IList<ManageableDeviceDto> devices);
    }
}

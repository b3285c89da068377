namespace Client.Management.DeviceReporting
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CA.Core;
    using CA.Core.IO;
    using CA.Core.OS;
    using Client.Common;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.Settings;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.DeviceReporting;

    /// <summary>
    /// What callers use of <see cref="DeviceReportCommand"/>.
    /// </summary>
    public interface IDeviceReportCommand : System.Windows.Input.ICommand
    {

    }
}

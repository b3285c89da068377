namespace Client.Management.RestorePoint.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Common.Reconnection;
    using Client.Management.RestorePoint.ReplaceWizard;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// What callers use of <see cref="ReplaceDeviceCommand"/>.
    /// </summary>
    internal interface IReplaceDeviceCommand : System.Windows.Input.ICommand
    {
    }
}

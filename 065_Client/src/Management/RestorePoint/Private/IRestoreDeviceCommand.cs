namespace Client.Management.RestorePoint.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.RestorePoint.RestoreWizard;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
    using Properties;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// What callers use of <see cref="RestoreDeviceCommand"/>.
    /// </summary>
    internal interface IRestoreDeviceCommand : System.Windows.Input.ICommand
    {
    }
}

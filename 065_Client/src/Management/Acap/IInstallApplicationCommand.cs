namespace Client.Management.Acap
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Management.Acap.Private;
    using Client.Management.Acap.Private.UI;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
    using Client.Properties;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Acap;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// What callers use of <see cref="InstallApplicationCommand"/>.
    /// </summary>
    internal interface IInstallApplicationCommand : System.Windows.Input.ICommand
    {
    }
}

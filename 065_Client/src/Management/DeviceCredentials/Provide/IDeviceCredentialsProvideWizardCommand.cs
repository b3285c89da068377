namespace Client.Management.DeviceCredentials.Provide
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Configuration.Devices.AddEditDevices.Commands;
    using Client.Configuration.Devices.AddEditDevices.InvalidResult;
    using Client.Management.DeviceCredentials.Provide.Private.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.Devices.Obsolete;

    /// <summary>
    /// What callers use of <see cref="DeviceCredentialsProvideWizardCommand"/>.
    /// </summary>
    internal interface IDeviceCredentialsProvideWizardCommand : System.Windows.Input.ICommand
    {
    }
}

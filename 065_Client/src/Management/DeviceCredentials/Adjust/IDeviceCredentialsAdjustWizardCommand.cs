namespace Client.Management.DeviceCredentials.Adjust
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.DeviceCredentials.Adjust.Private.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Management.DevicePassword;
    using Client.Management.DevicePassword.Internal;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.UserHandling;

    /// <summary>
    /// What callers use of <see cref="DeviceCredentialsAdjustWizardCommand"/>.
    /// </summary>
    internal interface IDeviceCredentialsAdjustWizardCommand : System.Windows.Input.ICommand
    {
        Task ExecuteAsync(WizardState wizardState);
    }
}

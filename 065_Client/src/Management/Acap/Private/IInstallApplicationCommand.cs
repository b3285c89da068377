namespace Client.Management.Acap.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Controls.Progress;
    using Client.Application.Settings;
    using Client.Common.Telemetering;
    using Client.Management.Acap.Private.UI;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Properties;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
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

namespace Client.Management.SetConfiguration.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Common;
    using Client.Common.ClientRegistry;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Management.Common.InvalidDevices;
    using FailOnFaulted = System.Threading.Tasks.FailOnFaultedTaskExtensions;

    /// <summary>
    /// What callers use of <see cref="SetConfigurationCommand"/>.
    /// </summary>
    internal interface ISetConfigurationCommand : System.Windows.Input.ICommand
    {
    }
}

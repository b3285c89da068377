namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Common.Reconnection;
    using Client.Configuration.Devices.AddEditDevices.Wizard;

    /// <summary>
    /// What callers use of <see cref="DeviceSearchCommand"/>.
    /// </summary>
    public interface IDeviceSearchCommand : System.Windows.Input.ICommand
    {

    }
}

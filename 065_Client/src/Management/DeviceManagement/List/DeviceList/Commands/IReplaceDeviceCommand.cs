namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Management.DeviceManagement.Replace;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// What callers use of <see cref="ReplaceDeviceCommand"/>.
    /// </summary>
    public interface IReplaceDeviceCommand : System.Windows.Input.ICommand
    {

    }
}

namespace Client.Common.UI.Controls.CustomToolTip.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn;
    using Client.Management.Common.Devices;

    /// <summary>
    /// The tooltip of a device in the device lists: its name, its server's name and status.
    /// </summary>
    public class DeviceToolTipViewModel : ViewModelBase, IDeviceToolTipViewModel
    {
        public DeviceToolTipViewModel(DeviceModel device,
                                      IServerStatusService serverStatusService,
                                      IServerInformationService serverInformationService)
        {
            Device = device;
            ServerName = serverInformationService.TryGetServerInformation(device.ServerId)?.Name;
            ServerStatus = serverStatusService.TryGetServerStatus(device.ServerId, out var status) ? status : null;
        }

        public DeviceModel Device { get; }

        public string Name => Device.Name;

        public string ServerName { get; }

        public ServerStatus ServerStatus { get; }
    }
}

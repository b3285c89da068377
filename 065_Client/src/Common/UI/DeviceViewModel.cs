using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Management.Common.Devices;

namespace Client.Common.UI
{
    /// <summary>
    /// A device row of the device lists (configuration pages, device caches): the device, its check box and tool tip.
    /// Search matches the device's own filter values and its server's name.
    /// </summary>
    public class DeviceViewModel : ViewModelBase, IFilterable
    {
        private readonly IServerInformationService serverInformationService;
        private readonly Func<DeviceModel, IDeviceToolTipViewModel> toolTipProvider;
        private IDeviceToolTipViewModel toolTip;

        public DeviceViewModel(
            IServerInformationService serverInformationService,
            Func<DeviceModel, IDeviceToolTipViewModel> toolTipProvider,
            DeviceModel device)
        {
            this.serverInformationService = serverInformationService;
            this.toolTipProvider = toolTipProvider;
            Device = device;
        }

        public DeviceModel Device { get; }

        public bool IsChecked
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IDeviceToolTipViewModel ToolTip => toolTip ??= toolTipProvider?.Invoke(Device);

        public virtual object[] GetFilterableObjects()
        {
            var server = serverInformationService?.TryGetServerInformation(Device.ServerId);
            return new object[] { Device.Name, server?.Name };
        }
    }
}

namespace Client.Common.UI.Controls.CustomToolTip.Private
{
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Client.Discovery.Private;

    /// <summary>
    /// The tooltip of a discovered camera that is not installed yet, in the ACS discovery list; the view binds to
    /// the discovered device (name, address, model, snapshot).
    /// </summary>
    [AcsOnly]
    public class AcsPreInstalledCameraToolTipViewModel : ViewModelBase, IPreInstalledCameraToolTipViewModel
    {
        public AcsPreInstalledCameraToolTipViewModel(IDiscoveredDeviceViewModel discoveredDevice)
        {
            DiscoveredDevice = discoveredDevice;
        }

        public IDiscoveredDeviceViewModel DiscoveredDevice { get; }
    }
}

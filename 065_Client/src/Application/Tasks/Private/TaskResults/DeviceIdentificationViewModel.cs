namespace Client.Application.Tasks.Private.TaskResults
{
    using System.Windows.Media;
    using Telvonex.ClientCommunication.Prism;
    using Client.Common.UI.UIHelpers;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// View model containing device identification information.
    /// </summary>
    public class DeviceIdentificationViewModel
    {
        /// <summary>
        /// Initializes a new instance of the DeviceIdentificationViewModel class.
        /// </summary>
        /// <param name="address">The device's address (local/nonlocal).</param>
        /// <param name="macAddress">The device's mac address.</param>
        /// <param name="productType">The device's product type.</param>
        public DeviceIdentificationViewModel(string address, string macAddress, ProductType productType)
        {
            this.Address = address;
            this.MacAddress = macAddress;
            // Resolved through the service locator on every construction; the icon always shows
            // the Ok status whatever the device state.
            var iconPath = ServiceLocator.Get<IDeviceIconPath>();
            this.DeviceImageSource = iconPath.GetIcon(productType, DeviceIconStatus.Ok);
        }

        /// <summary>
        /// Gets the device's address (local/nonlocal).
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Gets the device's image source. 
        /// </summary>
        public ImageSource DeviceImageSource { get; private set; }

        /// <summary>
        /// Gets the device's mac address.
        /// </summary>
        public string MacAddress { get; private set; }
    }
}

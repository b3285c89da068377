/*
 * Wraps one AuxDevice for display in a filterable device list. Most properties read straight from
 * the wrapped device on each access. The view therefore sees new values only after a
 * property-changed notification, which both Update overloads raise for every property.
 */
using System.Linq;
using Telvonex.UI.Mvvm;
using CA.Core.Text.FormattingTools;
using Client.Common.Network;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class AuxDeviceViewModel : ViewModelBase, IFilterable
    {
        private AuxDevice auxDevice;

        public AuxDeviceViewModel(AuxDevice auxDevice)
        {
            this.auxDevice = auxDevice;
        }

        #region Properties

        /// <summary>
        /// Stored separately; unlike the other display properties, it is not read from the device.
        /// </summary>
        public string ServerName { get => Get<string>(); set => Set(value); }

        public string Name => auxDevice.Name;

        public Address DisplayAddress => new Address(auxDevice.DeviceConnection.MainAddress);

        public int Port => auxDevice.DeviceConnection.MainPort;

        /// <summary>
        /// Link and display text are built from the main address and port, using HTTPS when the
        /// device's protocol is Https.
        /// </summary>
        public string LinkAddress => HyperlinkFormat.VapixLinkAddress(auxDevice.DeviceConnection.MainAddress, auxDevice.DeviceConnection.MainPort, auxDevice.DeviceConnection.Protocol == DeviceProtocol.Https);

        public string DisplayAddressString => HyperlinkFormat.LinkName(auxDevice.DeviceConnection.MainAddress, auxDevice.DeviceConnection.MainPort, auxDevice.DeviceConnection.Protocol == DeviceProtocol.Https);

        public string Model => auxDevice.Model;

        public string MacAddress => auxDevice.MacAddress;

        public ProductType ProductType => auxDevice.ProductType;

        internal AuxDevice AuxDevice { get => auxDevice; private set { auxDevice = value; NotifyAllPropertiesChanged(); } }

        #endregion

        #region IFilterable implementation

        /// <summary>
        /// The values a list filter matches against.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
               Name,
               Model,
               DisplayAddress,
               Port,
               MacAddress
            };
        }

        #endregion

        public void Update(AuxDevice newDevice)
        {
            AuxDevice = newDevice;
        }

        public void Update(ManageableDeviceDto updatedDevice)
        {
            // Changes the wrapped device in place. The name becomes the first camera name, or null
            // when the list is empty.
            AuxDevice.Name = updatedDevice.CameraNames.FirstOrDefault();
            AuxDevice.NetworkStatus = updatedDevice.NetworkStatus;
            AuxDevice.MaintenanceStatus = updatedDevice.MaintenanceStatus;
            NotifyAllPropertiesChanged();
        }
    }
}

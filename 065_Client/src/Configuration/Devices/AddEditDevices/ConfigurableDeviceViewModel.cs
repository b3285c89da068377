/*
 * Wraps one configurable device record for display in a selectable device list, exposing its
 * address, port, model, serial number and status as bindable properties. All values are read from
 * the single stored record. Update swaps in a new record through the Device setter, which raises
 * change notifications for every property so bound views refresh together. Icon picks a themed
 * image by combining a model-based base name with a status suffix and loading it from a resolved
 * image cache.
 */
using System;
using System.Windows.Media;
using Telvonex.DependencyInjection;
using Telvonex.Themes.ThemeImage;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using CA.Core.Text.FormattingTools;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;



namespace Client.Configuration.Devices.AddEditDevices
{
	public class ConfigurableDeviceViewModel : SelectableItemViewModelBase
	{
		/// <summary>
		/// The current record; every property reads from it, and it is replaced only through the
		/// Device setter.
		/// </summary>
		ConfigurableDeviceDto device;

		public ConfigurableDeviceViewModel(ConfigurableDeviceDto device)
		{
			// A null record is rejected here, so property getters never need to check for null.
			if (device == null)
				throw new ArgumentNullException("device");

			this.device = device;
		}

		public Address DisplayAddress
		{
			get
			{
				// A new Address is built on every read, so callers get separate instances each
				// time.
				return new Address(device.Address);
			}
		}

		public int Port
		{
			get { return device.Port; }
		}

		public string LinkAddress
		{
			get
			{
				return HyperlinkFormat.VapixLinkAddress(device.Address, device.Port, false);
			}
		}

		public string DisplayAddressString
		{
			get { return HyperlinkFormat.LinkName(device.Address, device.Port, false); }
		}

		public string Model
		{
			get { return device.Model; }
        }

		/// <summary>
		/// The serial number of the device.
		/// </summary>
		public string SerialNumber
		{
			get { return device.SerialNumber; }
		}

        public MaintenanceStatus MaintenanceStatus
        {
            get { return device.MaintenanceStatus; }
        }

        public bool HasError
        {
            // True for every status other than Connected, including Unknown and
            // CannotContactServer.
            get { return device.NetworkStatus != NetworkStatus.Connected; }
        }

		public void Update(ConfigurableDeviceDto newDevice)
		{
		    // Assigning through the property rather than the field makes sure change notifications
		    // are raised.
		    Device = newDevice;
		}

        public ImageSource Icon
        {
            get
            {
                // display an error icon if anything is wrong with status
                string suffix;
                // Maintenance mode wins over network status, so a device in maintenance shows the
                // maintenance icon even when it is disconnected.
                if (device.MaintenanceStatus == MaintenanceStatus.InMaintenanceMode)
                    suffix = "Maintenance";
                else 
                {
                    switch (device.NetworkStatus)
                    {
                        case NetworkStatus.Connected:
                            // An empty suffix leaves the plain base image name, for example
                            // "Camera".
                            suffix = string.Empty;
                            break;
                        case NetworkStatus.HostMissing:
                        case NetworkStatus.Missing:
                        case NetworkStatus.BadResponse:
                        case NetworkStatus.IncompatibleFirmware:
                        case NetworkStatus.Unknown:
                        case NetworkStatus.WrongLogin:                        
                                suffix = "Disconnected";
                            break;
                        case NetworkStatus.CannotContactServer:
                                suffix = "NoContactWithServer";
                            break;
                        default:
                            // Any NetworkStatus value not listed above makes reading Icon throw.
                            throw new InvalidOperationException("Unsupported NetworkStatus");
                    }
                }
               
                string image;
                // The model must match exactly. For example, "TELVONEX A1001" in maintenance gives
                // "NetworkDoorControllerMaintenance", and any unlisted model falls back to
                // "Camera".
                switch (device.Model)
                {
                    case "TELVONEX A1001":
                        image = "NetworkDoorController";
                        break;
                    case "TELVONEX P8221":
                        image = "NetworkIOAudioModule";
                        break;
                    case "TELVONEX A9188":
                        image = "Encoder";
                        break;
                    case "TELVONEX C3003-E":
                        image = "NetworkSpeaker";
                        break;
                    default:
                        image = "Camera";
                        break;
                }

                // The cache is resolved again on each read of Icon.
                var cache = ServiceResolver.Resolve<global::Client.Themes.IThemeImageCache>();
                return cache.GetCachedImage(image + suffix);
            }
        }

        public bool HasDigestError
        {
            get
            {
                return device.NetworkStatus == NetworkStatus.WrongLogin;
            }
        }


        internal ConfigurableDeviceDto Device
        {
            get { return device; }
            private set
            {
                device = value;
                // Every public property derives from the record, so all of them are announced as
                // changed at once.
                NotifyAllPropertiesChanged();
            }
        }

        public object[] GetFilterableObjects()
        {
            // Returns the model, the Address object, the port and the serial number, in that
            // order.
            return new object[] { Model, DisplayAddress, Port, SerialNumber };
        }
	}
}

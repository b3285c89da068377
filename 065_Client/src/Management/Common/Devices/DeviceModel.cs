/*
 * Observable model of one device record. Its stored properties live in the DatabaseModel property
 * store through Get/Set, and several read-only values are derived from them: display address, port
 * text, joined name, composite status and icon key. The setters of Names, NetworkStatus,
 * MaintenanceStatus and IsPlaceholder also raise change notifications for the derived values that
 * depend on them, and the three status setters raise their own events. Clone produces a copy,
 * UpdateObject overwrites this instance from another model, and DeviceModelExtensions chooses a
 * web address for a device.
 */
using WindowsClientApi.Common.RubicDecoder;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core;
using CA.Core.Text;
using Client.Common;
using Client.Common.Network;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Management.AssignIP.Data;
using Client.Themes.Svg;
using Client.Views.OnScreenControl;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Common.Decoder;

namespace Client.Management.Common.Devices
{
    public class DeviceModel : DatabaseModel, ICloneable, IFilterable
    {
        /// <summary>
        /// Raised only by the MaintenanceStatus setter, and only when the value actually changes.
        /// </summary>
        public event EventHandler MaintenanceStatusUpdated;

        /// <summary>
        /// Raised only by the NetworkStatus setter, and only when the value actually changes.
        /// </summary>
        public event EventHandler NetworkStatusUpdated;

        /// <summary>
        /// Raised by the IsPlaceholder setter on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public event EventHandler PlaceholderStatusUpdated;

        public DeviceModel(int? id, int? version, ServerId serverId) : base(id, version, serverId) { }

        public DeviceConnection DeviceConnection { get => Get<DeviceConnection>(); set => Set(value); }

        /// <summary>
        /// Creates a new Address from DeviceConnection.MainAddress on each read, so
        /// DeviceConnection must be set.
        /// </summary>
        public Address DisplayAddress => new Address(DeviceConnection.MainAddress);

        public string Model { get => Get<string>(); set => Set(value); }

        public string Manufacturer { get => Get<string>(); set => Set(value); }

        public ProductType ProductType { get => Get<ProductType>(); set => Set(value); }

        public NetworkSettings NetworkSettings { get => Get<NetworkSettings>(); set => Set(value); }

        /// <summary>
        /// Checks run in priority order: maintenance wins over placeholder, and placeholder wins
        /// over network state. For example, a device in maintenance whose network is down reports
        /// Maintenance, and a placeholder with NetworkStatus Ok reports UnavailableServer. Any
        /// NetworkStatus other than Ok maps to Disconnected.
        /// </summary>
        public CompositeStatus CompositeStatus
        {
            get
            {
                if (MaintenanceStatus == MaintenanceStatus.Maintenance)
                {
                    return CompositeStatus.Maintenance;
                }

                if (IsPlaceholder)
                {
                    return CompositeStatus.UnavailableServer;
                }

                return NetworkStatus == NetworkStatus.Ok ? CompositeStatus.Ok : CompositeStatus.Disconnected;
            }
        }

        public string DisplayPort
        {
            // An HttpPort of -1 means no port and displays as empty text. Any other value is
            // formatted with the current culture, so 8080 displays as "8080".
            get => DeviceConnection.HttpPort != -1 ? DeviceConnection.HttpPort.ToString(CultureInfo.CurrentCulture) : "";
        }

        /// <summary>
        /// Plain auto-property outside the Get/Set store. Assigning it raises no change
        /// notification, and neither Clone nor UpdateObject copies it.
        /// </summary>
        public bool IsPasswordChanged { get; set; }

        public IReadOnlyList<VideoView> VideoViews { get => Get<IReadOnlyList<VideoView>>(); set => Set(value); }
        
        public int VideoSourceCount { get => Get<int>(); set => Set(value); }

        public int ViewCount { get => Get<int>(); set => Set(value); }

        public string MacAddress { get => Get<string>(); set => Set(value); }

        public SoftwareVersion FirmwareVersion { get => Get<SoftwareVersion>(); set => Set(value); }

        public ComparableName SortableName => new ComparableName(Name);

        /// <summary>
        /// Joins the names with a comma and space, so ["Door", "Lobby"] becomes "Door, Lobby".
        /// </summary>
        public string Name => string.Join(", ", Names);

        public IReadOnlyList<string> Names { 
            get => Get<IReadOnlyList<string>>();
            set
            {
                Set(value);
                // Name has no storage of its own, so this notification is how bindings to Name and
                // SortableName learn that the names changed.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            } 
        }
        
        public string LinkAddress { get => Get<string>(); set => Set(value); }

        public NetworkStatus NetworkStatus
        {
            get => Get<NetworkStatus>();
            set
            {
                // An equal value returns early, so neither the CompositeStatus notification nor
                // NetworkStatusUpdated fires.
                if (value == NetworkStatus)
                {
                    return;
                }
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompositeStatus)));
                NetworkStatusUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public MaintenanceStatus MaintenanceStatus
        {
            get => Get<MaintenanceStatus>();
            set
            {
                // An equal value returns early, so neither the CompositeStatus notification nor
                // MaintenanceStatusUpdated fires.
                if (value == MaintenanceStatus)
                {
                    return;
                }
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompositeStatus)));
                MaintenanceStatusUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public DeviceFeatureGroup OnScreenControls { get => Get<DeviceFeatureGroup>(); set => Set(value); }

        /// <summary>
        /// The device's server is a remote access server (set by the camera caches from the server information).
        /// </summary>
        public bool IsOnRemoteAccessServer { get => Get<bool>(); set => Set(value); }

        public bool IsCamera { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Unlike the two status setters, this setter has no equality check, so every assignment
        /// notifies and raises PlaceholderStatusUpdated.
        /// </summary>
        public bool IsPlaceholder
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconTemplateKey)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompositeStatus)));
                PlaceholderStatusUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public int? AuxDeviceVersion { get => Get<int?>(); set => Set(value); }

        public ImageSource PiaIcon { get => Get<ImageSource>(); set => Set(value); }
        
        /// <summary>
        /// ApiMode and DecoderCapabilities are plain auto-properties, so changing them raises no
        /// change notification.
        /// </summary>
        public ApiModeDto ApiMode { get; set; }

        public DecoderCapabilityDto DecoderCapabilities { get; set; }

        /// <summary>
        /// Maps the product type to a template key. Encoder and Website share one key, IOModule and
        /// NetworkAudioModule share another, and any type not listed falls back to the camera key.
        /// </summary>
        public string IconTemplateKey
        {
            get
            {
                return ProductType switch
                {
                    ProductType.Encoder or ProductType.Website => DeviceIconKeys.Encoder,
                    ProductType.NetworkAudioModule => DeviceIconKeys.NetworkIOAudioModule,
                    ProductType.DoorController => DeviceIconKeys.NetworkDoorController,
                    ProductType.NetworkSpeaker => DeviceIconKeys.NetworkSpeaker,
                    ProductType.NetworkSwitch => DeviceIconKeys.NetworkSwitch,
                    ProductType.RadarUnit or ProductType.Radar => DeviceIconKeys.Radar,
                    ProductType.Decoder or ProductType.MediaAppliance => DeviceIconKeys.Decoder,
                    ProductType.UserVirtualCamera => IconKeys.UserVirtualCameraIconTemplate,
                    ProductType.InVehicle => IconKeys.InVehicleIconTemplate,
                    ProductType.StreamProvider => DeviceIconKeys.Stream,
                    ProductType.Recorder => DeviceIconKeys.Recorder,
                    ProductType.SirenAndLight => DeviceIconKeys.SirenAndLight,
                    ProductType.IOModule => DeviceIconKeys.NetworkIOAudioModule,
                    _ => DeviceIconKeys.Camera,
                };
            }
        }

        /// <summary>
        /// DeviceConnection and NetworkSettings are copied through their own Clone. Reference
        /// values such as VideoViews, Names and OnScreenControls are assigned as-is and stay shared
        /// with the original. IsPasswordChanged, LinkAddress and IsOnRemoteAccessServer keep their
        /// defaults in the clone.
        /// </summary>
        public object Clone()
        {
            var clone = new DeviceModel(Id, Version, ServerId)
            {
                DeviceConnection = (DeviceConnection)DeviceConnection?.Clone(),
                Model = Model,
                Manufacturer = Manufacturer,
                ProductType = ProductType,
                VideoViews = VideoViews,
                VideoSourceCount = VideoSourceCount,
                ViewCount = ViewCount,
                MacAddress = MacAddress,
                FirmwareVersion = FirmwareVersion,
                Names = Names,
                NetworkStatus = NetworkStatus,
                MaintenanceStatus = MaintenanceStatus,
                OnScreenControls = OnScreenControls,
                IsCamera = IsCamera,
                AuxDeviceVersion = AuxDeviceVersion,
                IsPlaceholder = IsPlaceholder,
                DecoderCapabilities = DecoderCapabilities,
                ApiMode = ApiMode,
                PiaIcon = PiaIcon,
            };

            // When the source has no NetworkSettings, the clone's value stays at its default.
            if (NetworkSettings is not null)
            {
                clone.NetworkSettings = (NetworkSettings)NetworkSettings.Clone();
            }

            return clone;
        }

        public object[] GetFilterableObjects() => new object[]
        {
            Model, Manufacturer, ProductType, DisplayAddress, DisplayPort, MacAddress, Name
        };

        /// <summary>
        /// Casts the argument to DeviceModel. hasChange is computed before Id and Version are
        /// overwritten, so it is true only when either of them differed. Other fields are copied
        /// even when it returns false.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var deviceModel = (DeviceModel)model;
            var hasChange = (Id != deviceModel.Id || Version != deviceModel.Version);

            Id = deviceModel.Id;
            Version = deviceModel.Version;
            DeviceConnection = deviceModel.DeviceConnection;
            ProductType = deviceModel.ProductType;
            MacAddress = deviceModel.MacAddress;
            Model = deviceModel.Model;
            Manufacturer = deviceModel.Manufacturer;
            VideoViews = deviceModel.VideoViews;
            VideoSourceCount = deviceModel.VideoSourceCount;
            ViewCount = deviceModel.ViewCount;
            OnScreenControls = deviceModel.OnScreenControls;
            IsCamera = deviceModel.IsCamera;
            AuxDeviceVersion = deviceModel.AuxDeviceVersion;
            ApiMode = deviceModel.ApiMode;
            PiaIcon = deviceModel.PiaIcon;

            // The incoming NetworkSettings is cloned rather than shared, and a null source clears
            // the value here.
            if (deviceModel.NetworkSettings is not null)
            {
                NetworkSettings = (NetworkSettings)deviceModel.NetworkSettings.Clone();
            }
            else
            {
                NetworkSettings = null;
            }

            FirmwareVersion = deviceModel.FirmwareVersion;
            Names = deviceModel.Names;
            LinkAddress = deviceModel.LinkAddress;
            // These status setters run after the other fields are copied. NetworkStatus and
            // MaintenanceStatus raise their events only on a real change, while IsPlaceholder
            // always raises PlaceholderStatusUpdated.
            NetworkStatus = deviceModel.NetworkStatus;
            MaintenanceStatus = deviceModel.MaintenanceStatus;
            IsPlaceholder = deviceModel.IsPlaceholder;
            DecoderCapabilities = deviceModel.DecoderCapabilities;
            // Assigning ProductType and the other fields does not itself notify these derived
            // properties, so both are raised explicitly after every update.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconTemplateKey)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompositeStatus)));

            return hasChange;
        }
    }

    static class DeviceModelExtensions
    {
        /// <summary>
        /// A non-empty LinkAddress wins outright. Otherwise the address is built from
        /// DeviceConnection, and a missing connection yields an empty string.
        /// </summary>
        public static string GetWebAddress(this DeviceModel deviceModel)
        {

            if (!string.IsNullOrEmpty(deviceModel.LinkAddress))
            {
                return deviceModel.LinkAddress;
            }

            var deviceConnection = deviceModel.DeviceConnection;
            if (deviceConnection is null)
            {
                return string.Empty;
            }

            string address = deviceConnection.MainAddress;
            int port = deviceConnection.MainPort;

            // Only DeviceProtocol.Https selects "https"; every other protocol uses "http". The
            // main address and port are passed unchanged to GetWebAddressFormat.
            return CA.Core.Text.FormattingTools.HyperlinkFormat.GetWebAddressFormat(deviceConnection.Protocol == DeviceProtocol.Https ? "https" : "http",
                                                                              address,
                                                                              port);
        }
    }
}

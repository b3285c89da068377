/*
 * Wraps one managed device record from a server in a bindable view model that the device list
 * shows, sorts and filters. Nearly every property reads the single wrapped record on each access
 * and nothing is cached, so one notification in Update refreshes them all. Status is computed in
 * layers: maintenance mode wins over the network status, which in turn picks a short text, a
 * longer explanatory text and, for some states, a dedicated status object. Helpers decide camera
 * versus device wording, map product types to icon keys, and turn loose firmware strings into
 * comparable versions. GetFilterableObjects gathers the displayed values that a text filter
 * searches.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Net;
using CA.Core.Text.FormattingTools;
using Client.Application.Hyperlink;
using Client.Common.Cameras.Data;
using Client.Common.Network;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Management.Common;
using Client.Management.DeviceManagement.List.DeviceList.Status;
using Client.Properties;
using Client.Themes.Svg;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Firmware;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public partial class DeviceViewModel : Notifier, IFilterable, IWebSupport
    {
        /// <summary>
        /// The only store of device data; replaced only by Update, and the NetworkStatus setter
        /// writes into it directly.
        /// </summary>
        private ManageableDeviceDto device;

        /// <summary>
        /// Goes through Update so that the server id and web id preconditions apply from
        /// construction and DeviceId is set before any binding reads it.
        /// </summary>
        public DeviceViewModel(ManageableDeviceDto device)
        {
            Update(device);
        }

        /// <summary>
        /// Gets device name.
        /// </summary>
        public ComparableName Name => new ComparableName(DeviceName.Get(device));

        /// <summary>
        /// A camera with a non-empty first camera name shows that name; otherwise the model is
        /// shown, with DeviceName.Get as the fallback when the model is empty. Example: a camera
        /// named "Lobby" gives "Lobby", and a non-camera with model "X1" gives "X1".
        /// </summary>
        public string WebDisplayName
        {
            get
            {
                if (device.IsCamera && !string.IsNullOrEmpty(device.CameraNames.FirstOrDefault()))
                {
                    return device.CameraNames.First();
                }

                if (string.IsNullOrEmpty(device.Model))
                {
                    return DeviceName.Get(device);
                }

                return device.Model;
            }
        }

        /// <summary>
        /// An explicit link address, when one is set, takes priority over building a link from the
        /// connection. A missing connection yields an empty string rather than a partial address.
        /// </summary>
        public string WebAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(Device.LinkAddress))
                {
                    return Device.LinkAddress;
                }

                var connection = Device.DeviceConnection;
                if (connection == null)
                {
                    return string.Empty;
                }

                var host = connection.MainAddress;
                var port = connection.MainPort;

                // Only an Https protocol selects the "https" scheme; every other protocol value
                // falls back to "http".
                return HyperlinkFormat.GetWebAddressFormat(
                    connection.Protocol == DeviceProtocol.Https ? "https" : "http",
                    host,
                    port);
            }
        }

        /// <summary>
        /// Gets device name
        /// </summary>
        public ComparableName SortableName => new ComparableName(device.CameraNames.FirstOrDefault() ?? string.Empty);

        /// <summary>
        /// Gets device model
        /// </summary>
        public string Model => device.Model;

        /// <summary>
        /// Gets device manufacturer
        /// </summary>
        public string Manufacturer => device.Manufacturer;

        /// <summary>
        /// Gets device address.
        /// </summary>
        public Address Address => new Address(device.DeviceConnection.MainAddress);

        /// <summary>
        /// Gets device address and port.
        /// </summary>
        public AddressAndPort AddressAndPort => new AddressAndPort(device.DeviceConnection.MainAddress, device.DeviceConnection.MainPort, (device.DeviceConnection.Protocol == DeviceProtocol.Https));

        /// <summary>
        /// Raw link address from the record; unlike WebAddress, it does not fall back to a link
        /// built from the connection.
        /// </summary>
        public string LinkAddress => device.LinkAddress;

        /// <summary>
        /// Link text built from the connection address, port and HTTPS flag, using the same
        /// protocol test as AddressAndPort.
        /// </summary>
        public string DisplayAddressString => HyperlinkFormat.LinkName(device.DeviceConnection.MainAddress, device.DeviceConnection.MainPort, device.DeviceConnection.Protocol == DeviceProtocol.Https);

        /// <summary>
        /// False when UriHelper.HasScheme reports an rtsp scheme on the main address, so such
        /// addresses are not offered as web links.
        /// </summary>
        public bool IsLinkAddressEnabled => !UriHelper.HasScheme(Device.DeviceConnection.MainAddress, "rtsp");

        /// <summary>
        /// Gets device hostname.
        /// </summary>
        public string Hostname => device.DeviceConnection.Hostname;

        public string LinkHostname => device.LinkHostName;

        /// <summary>
        /// Same formatting as DisplayAddressString, but with the connection hostname in place of
        /// the address.
        /// </summary>
        public string DisplayHostnameString => HyperlinkFormat.LinkName(device.DeviceConnection.Hostname, device.DeviceConnection.MainPort, device.DeviceConnection.Protocol == DeviceProtocol.Https);

        /// <summary>
        /// Port taken from the connection, which the link texts also use; Port below reads a
        /// separate field of the record.
        /// </summary>
        public int MainPort => device.DeviceConnection.MainPort;

        public ProductType ProductType => device.ProductType;

        /// <summary>
        /// Gets the plain port of the device, also when HTTPS is enabled.
        /// </summary>
        public int Port => device.Port;

        /// <summary>
        /// Gets the MAC address of the device.
        /// </summary>
        public string MacAddress => device.ProductType == ProductType.Simulator ? DemoDeviceConstants.MacAddress : device.MacAddress;

        /// <summary>
        /// Gets the firmware version of the device.
        /// </summary>
        public string FirmwareVersion => device.FirmwareVersion;

        /// <summary>
        /// True whenever the record reports the firmware as unsupported; nothing here parses or
        /// compares the version itself.
        /// </summary>
        public bool HasFirmwareWarning
        {
            get
            {
                return !device.IsFirmwareSupported;
            }
        }

        /// <summary>
        /// Never null: unreadable or empty firmware strings come back from TryParseVersion as an
        /// empty Version with major and minor 0, so sorting by version needs no null handling.
        /// </summary>
        public Version ParsedFirmwareVersion => TryParseVersion(device.FirmwareVersion);

        /// <summary>
        /// Gets whether the device uses DHCP.
        /// </summary>
        public string UseDhcpText => device.UseDhcp ? Resources.Yes : Resources.No;

        /// <summary>
        /// Gets the UPnP™ friendly name of the device.
        /// </summary>
        public string UpnpFriendlyName => device.UpnpFriendlyName;

        /// <summary>
        /// Localized Yes/No text, which GetFilterableObjects also exposes to the filter.
        /// </summary>
        public string ManuallyTrustedText => device.IsManuallyTrusted ? Resources.Yes : Resources.No;

        /// <summary>
        /// Gets the server name that this device is bound to.
        /// </summary>
        public string ServerName => device.ServerName;

        /// <summary>
        /// Gets if the video API is enabled.
        /// </summary>
        public ApiModeDto ApiMode => device.ApiMode;

        /// <summary>
        /// Gets the names of the tags assigned to the device as a comma-separated string.
        /// </summary>
        public string TagNames
        {
            get
            {
                // Copies the tags into a list before sorting, so the record's own collection is
                // not reordered. Example: tags "b", "a" give "a, b"; no tags give an empty string.
                var tagNames = device.TagNames.ToList();
                tagNames.Sort();
                return string.Join(", ", tagNames);
            }
        }

        /// <summary>
        /// Gets the channel name for views.
        /// </summary>
        public string CameraNames => string.Join(", ", device.CameraNames.ToArray());

        /// <summary>
        /// Gets the channel name for views.
        /// </summary>
        public string ExtendedCameraNames => string.Join(Environment.NewLine, device.CameraNames.ToArray());

        /// <summary>
        /// Gets status.
        /// </summary>
        public string Status => GetStatusText();

        /// <summary>
        /// Gets creation time.
        /// </summary>
        public DateTime CreationTime => device.CreationTime.ToLocalTime();

        /// <summary>
        /// Assumes the stored creation time is in UTC, as CreationTime does when it converts that
        /// time to local time.
        /// </summary>
        public TimeSpan TimeSinceCreated => DateTime.UtcNow - device.CreationTime;

        /// <summary>
        /// Chooses the object that renders the status cell. Nine network states have their own
        /// status types, each given this view model. Every other state, NoError included, gets a
        /// plain TextStatus made from the short and extended texts.
        /// </summary>
        public IStatusViewModel StatusViewModel
        {
            get
            {
                // Maintenance is checked first, so a device in maintenance shows the maintenance
                // text whatever its network status is.
                if (device.MaintenanceStatus == MaintenanceStatus.InMaintenance)
                {
                    return new TextStatus(Resources.Device_StatusDescription_InMaintenance, GetExtendedStatusText());
                }

                switch (device.NetworkStatus)
                {
                    case NetworkStatus.HttpAuthenticationRequired:
                        return new InvalidCredentialsStatus(this);
                    case NetworkStatus.BruteForceTriggered:
                        return new BruteForceTriggeredStatus(this);
                    case NetworkStatus.HttpsError:
                        return new InvalidHttpsStatus(this);
                    case NetworkStatus.HttpError:
                        return new InvalidHttpStatus(this);
                    case NetworkStatus.HostnameSetNotConnected:
                        return new NotConnectableOverSetHostnameStatus(this);
                    case NetworkStatus.RequiresRootSetup:
                        return new RequiresRootSetupStatus(this);
                    case NetworkStatus.HttpsCertificateNameMismatch:
                        return new HttpsCertificateNameMismatchStatus(this);
                    case NetworkStatus.HttpsCertificateAuthorityExpired:
                        return new HttpsCertificateAuthorityExpiredStatus(this);
                    case NetworkStatus.HttpsCertificateNotTrusted:
                        return new HttpsUntrustedCertificateStatus(this);
                    // Covers NoError, NotAccessible, NoContactWithServer, the codec states and
                    // anything unrecognized; GetStatusText and GetExtendedStatusText supply both
                    // texts.
                    default:
                        return new TextStatus(GetStatusText(), GetExtendedStatusText());
                }
            }
        }

        /// <summary>
        /// Exactly the three HTTPS certificate states; HttpsStatus and HasDeviceError both depend
        /// on this set.
        /// </summary>
        public bool HasTrustErrors => device.NetworkStatus == NetworkStatus.HttpsCertificateNameMismatch
                                       || device.NetworkStatus == NetworkStatus.HttpsCertificateAuthorityExpired
                                       || device.NetworkStatus == NetworkStatus.HttpsCertificateNotTrusted;

        public string ExtendedStatus => GetExtendedStatusText();

        /// <summary>
        /// The setter writes into the wrapped record and raises no change notification of its own;
        /// Update or another caller must refresh bindings.
        /// </summary>
        public NetworkStatus NetworkStatus
        {
            get => device.NetworkStatus;
            set => device.NetworkStatus = value;
        }

        public MaintenanceStatus MaintenanceStatus => device.MaintenanceStatus;

        /// <summary>
        /// Reduces the status to three buckets: maintenance first, then any device error reported
        /// as Disconnected, otherwise Ok.
        /// </summary>
        public CompositeStatus CompositeStatus
        {
            get
            {
                if (MaintenanceStatus == MaintenanceStatus.InMaintenance)
                {
                    return CompositeStatus.Maintenance;
                }

                return HasDeviceError ? CompositeStatus.Disconnected : CompositeStatus.Ok;
            }
        }

        /// <summary>
        /// True for any network state other than NoError, including NoContactWithServer and the
        /// certificate states.
        /// </summary>
        public bool HasError => device.NetworkStatus != NetworkStatus.NoError;

        /// <summary>
        /// Worked through: NoError gives false. NoContactWithServer gives true, because
        /// HasTrustErrors is false for that state. Every other non-NoError state gives true through
        /// the first half of the inner test.
        /// </summary>
        public bool HasDeviceError => NetworkStatus != NetworkStatus.NoError && (device.NetworkStatus != NetworkStatus.NoContactWithServer || !HasTrustErrors);

        /// <summary>
        /// Certificate warnings are kept apart from network errors and do not affect HasError or
        /// CompositeStatus.
        /// </summary>
        public bool HadDeviceWarnings => device.HasCertificateAboutToExpire || device.HasExpiredCertificate;

        /// <summary>
        /// Only the no-contact-with-server state fades the row text; other errors keep normal text.
        /// </summary>
        public bool HasFadedText => NetworkStatus == NetworkStatus.NoContactWithServer;

        /// <summary>
        /// Maps product types to icon template keys. Several types share a key, and any type not
        /// listed, plain cameras included, gets the camera icon.
        /// </summary>
        public string IconTemplateKey
        {
            get
            {
                switch (device.ProductType)
                {
                    case ProductType.Encoder:
                    case ProductType.MultiSensorVideoEncoder:
                        return DeviceIconKeys.Encoder;
                    // Shares its key with NetworkIOAudioModule further down.
                    case ProductType.NetworkAudioModule:
                        return DeviceIconKeys.NetworkIOAudioModule;
                    case ProductType.NetworkDoorController:
                        return DeviceIconKeys.NetworkDoorController;
                    case ProductType.NetworkSpeakers:
                        return DeviceIconKeys.NetworkSpeaker;
                    case ProductType.Switch:
                        return DeviceIconKeys.NetworkSwitch;
                    case ProductType.Radar:
                    case ProductType.WebcamTiltPanScanAware:
                        return DeviceIconKeys.Radar;
                    case ProductType.Stream:
                        return DeviceIconKeys.Stream;
                    case ProductType.DvrVideoRecorder:
                        return DeviceIconKeys.Recorder;
                    case ProductType.SirenAndLight:
                        return DeviceIconKeys.SirenAndLight;
                    case ProductType.NetworkIOAudioModule:
                        return DeviceIconKeys.NetworkIOAudioModule;
                    case ProductType.VideoDecoder:
                    case ProductType.VideoDecoderTwoPointZero:
                        return DeviceIconKeys.Decoder;
                    // Also covers product types added later, which show as cameras until they are
                    // given a case.
                    default:
                        return DeviceIconKeys.Camera;
                }
            }
        }

        /// <summary>
        /// Turns the 802.1X state into localized text; values not listed give an empty string
        /// rather than a placeholder.
        /// </summary>
        public string Dot1XStatus
        {
            get
            {
                switch (device.Dot1XStatus)
                {
                    case Dot1XStatusDto.Off:
                        return Resources.Off;
                    case Dot1XStatusDto.On:
                        return Resources.On;
                    case Dot1XStatusDto.UnsupportedFirmware:
                        return Resources.CameraManagement_UnsupportedFirmware;
                    case Dot1XStatusDto.UnsupportedOperation:
                        return Resources.CameraManagement_UnsupportedOperation;
                    default:
                        return string.Empty;
                }
            }
        }

        public bool HasCertificateSupport => device.HasCertificateSupport;

        public bool HasExpiredCertificate => device.HasExpiredCertificate;

        public bool HasCertificateAboutToExpire => device.HasCertificateAboutToExpire;

        /// <summary>
        /// Resolves in three steps. Any certificate trust error reports On. Any other network error
        /// reports Unknown. Only a device with NoError has its own HTTPS state mapped to text.
        /// </summary>
        public string HttpsStatus
        {
            get
            {
                // Must come before the network-error check, because the certificate states are
                // themselves non-NoError states and would otherwise show Unknown.
                if (HasTrustErrors)
                {
                    return Resources.On;
                }

                // We can't return current https status if device is not reachable.
                if (device.NetworkStatus != NetworkStatus.NoError)
                {
                    return Resources.Unknown;
                }

                switch (device.HttpsStatus)
                {
                    case HttpsStatusDto.Off:
                    // Optional HTTPS is shown as Off, and Required is grouped with On below.
                    case HttpsStatusDto.HttpsOptional:
                        return Resources.Off;

                    case HttpsStatusDto.On:
                    case HttpsStatusDto.Required:
                        return Resources.On;

                    case HttpsStatusDto.UnsupportedFirmware:
                        return Resources.CameraManagement_UnsupportedFirmware;

                    case HttpsStatusDto.UnsupportedOperation:
                        return Resources.CameraManagement_UnsupportedOperation;

                    // Unrecognized HTTPS states show as blank text.
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// True only when the device is both manually trusted and has Telvonex storage; the tooltip
        /// below depends on it.
        /// </summary>
        public bool ShowHttpsStatusWarning => device.IsManuallyTrusted && device.HasTelvonexStorage;
        public string UntrustedCertificateNetworkStorageTooltip
        {
            get
            {
                if (ShowHttpsStatusWarning)
                {
                    // Fills three localized section names into the tooltip template; invariant
                    // culture affects only how the placeholders are formatted.
                    return string.Format(CultureInfo.InvariantCulture, Resources.DeviceListControl_HTTPS_Storagedevice_Manually_Trusted_Cert, Resources.DeviceListControlResources_Security, Resources.DeviceListControlResources_Https, Resources.DeviceListControlResources_EnableUpdate);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the device's server id.
        /// </summary>
        public ServerId ServerId => (ServerId)device.ServerId;

        /// <summary>
        /// Gets the device's (web database) id.
        /// </summary>
        public int? WebDeviceId => device.Id;

        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        internal IdDto DeviceId { get; private set; }

        /// <summary>
        /// Gets the device version.
        /// </summary>
        internal int? Version => device.Version;

        /// <summary>
        /// The address for display, in the case where we have a hostname that we display instead of the address.
        /// </summary>
        internal Address DisplayAddress
        {
            get
            {
                // An empty or null hostname falls back to the connection address; otherwise the
                // hostname is wrapped as an Address so both sort and display alike.
                if (string.IsNullOrEmpty(Hostname))
                {
                    return Address;
                }

                return new Address(Hostname);
            }
        }

        /// <summary>
        /// Exposes the wrapped record itself, not a snapshot.
        /// </summary>
        internal ManageableDeviceDto Device => device;

        /// <summary>
        /// Takes the server's newer data of the device; every shown value is read from it, so all of them change.
        /// </summary>
        internal void Update(ManageableDeviceDto updatedDevice)
        {
            // Both preconditions are checked before the field is replaced, because DeviceId below
            // is built from the server id and from Id.Value.
            Telvonex.Core.Contracts.Parameter.Requires(updatedDevice.ServerId != Guid.Empty);
            Telvonex.Core.Contracts.Parameter.Requires(updatedDevice.Id.HasValue);

            device = updatedDevice;
            // DeviceId pairs the server id with the web id, so it changes whenever Update receives
            // a record for a different device.
            DeviceId = new IdDto(device.ServerId, device.Id.Value);
            // An empty property name tells bindings that every property may have changed, matching
            // the fact that each one reads the replaced record.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Returns the same value as Model.
        /// </summary>
        public string ModelName => device.Model;


        /// <summary>
        /// Builds a new view model from the current record, going through the same constructor and
        /// Update checks.
        /// </summary>
        public DeviceViewModel Clone() => new DeviceViewModel(device);

        /// <summary>
        /// The sixteen values a list filter searches, in a fixed order. Name and AddressAndPort are
        /// passed as objects rather than strings, and Status, HttpsStatus and the Yes/No texts are
        /// the localized strings the user sees.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                Name,
                Model,
                Manufacturer,
                AddressAndPort,
                Hostname,
                MacAddress,
                Status,
                FirmwareVersion,
                UseDhcpText,
                UpnpFriendlyName,
                CameraNames,
                TagNames,
                ServerName,
                Dot1XStatus,
                HttpsStatus,
                ManuallyTrustedText
            };
        }

        /// <summary>
        /// Decides camera wording for the extended status texts only. The list includes Simulator,
        /// StatusIndicatorLed and Stream. It is separate from the record's IsCamera flag used in
        /// WebDisplayName.
        /// </summary>
        private static bool IsCamera(ProductType productType)
        {
            return productType == ProductType.Camera || productType == ProductType.MultiSensorCamera
                || productType == ProductType.UnboundCamera || productType == ProductType.DomeCamera
                || productType == ProductType.WebcameraFixed || productType == ProductType.WebcameraTiltPan
                || productType == ProductType.WebCamera || productType == ProductType.Simulator
                || productType == ProductType.StatusIndicatorLed || productType == ProductType.ThermalCamera
                || productType == ProductType.KeyCamera || productType == ProductType.Stream;
        }

        /// <summary>
        /// Short status text. Maintenance wins; then each network state maps to one resource, and
        /// NoError is refined by the certificate flags.
        /// </summary>
        private string GetStatusText()
        {
            if (device.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                return Resources.Device_StatusDescription_InMaintenance;
            }

            switch (device.NetworkStatus)
            {
                case NetworkStatus.NoError:
                    {
                        // Expired is checked before about-to-expire, so a record with both flags
                        // set reports the expired text.
                        if (HasExpiredCertificate)
                        {
                            return Resources.Device_StatusDescription_CertificateHasExpired;
                        }

                        if (HasCertificateAboutToExpire)
                        {
                            return Resources.Device_StatusDescription_CertificateIsAboutToExpire;
                        }

                        return Resources.OK;
                    }

                case NetworkStatus.HttpAuthenticationRequired:
                    {
                        return Resources.Device_StatusDescription_CredentialsMismatch;
                    }

                case NetworkStatus.BruteForceTriggered:
                    {
                        return Resources.BruteForceProtectionTriggered_Status;
                    }

                case NetworkStatus.NotAccessible:
                    {
                        return Resources.Device_StatusDescription_NotAccessible;
                    }

                case NetworkStatus.DigestAuthenticationError:
                    {
                        return Resources.Device_StatusDescription_DigestError;
                    }

                case NetworkStatus.HttpError:
                    {
                        return Resources.Device_StatusDescription_HttpFailed;
                    }

                case NetworkStatus.HttpsError:
                    {
                        return Resources.Device_StatusDescription_HttpsFailed;
                    }

                case NetworkStatus.HostnameSetNotConnected:
                    {
                        return Resources.Device_StatusDescription_NotConnectableOverSetHostname;
                    }

                case NetworkStatus.RequiresRootSetup:
                    {
                        return Resources.Device_StatusDescription_RequiresRootSetup;
                    }

                case NetworkStatus.NoHttpNoHttpsConnection:
                    {
                        return Resources.Device_StatusDescription_NoHttpNoHttpsConnection;
                    }

                case NetworkStatus.NoContactWithServer:
                    {
                        return Resources.Device_StatusDescription_NoContactWithServer;
                    }

                case NetworkStatus.HttpsCertificateAuthorityExpired:
                    {
                        return Resources.Device_HttpsCertificateAuthorityExpired;
                    }

                case NetworkStatus.HttpsCertificateNameMismatch:
                    {
                        return Resources.Device_HttpsCertificateNameMismatch;
                    }

                case NetworkStatus.HttpsCertificateNotTrusted:
                    {
                        return Resources.Device_HttpsCertificateNotTrusted;
                    }

                case NetworkStatus.UnsupportedVideoCodec:
                    {
                        return Resources.Device_StatusDescription_UnsupportedVideoCodec;
                    }

                case NetworkStatus.UnsupportedAudioCodec:
                    {
                        return Resources.Device_StatusDescription_UnsupportedAudioCodec;
                    }

                // An unknown state is logged as an error and shown as OK, so the list still
                // renders.
                default:
                    {
                        // If an unsupported network status is introduced, then set it as no error.
                        Log.Error($"Unsupported network status: {device.NetworkStatus}");
                        return Resources.OK;
                    }
            }
        }

        /// <summary>
        /// Longer explanatory text, with the same order as GetStatusText: maintenance first, then
        /// the network state. Only maintenance, NoError, credential mismatch, not accessible, HTTP
        /// failure and the fallback have separate camera and device wording.
        /// </summary>
        private string GetExtendedStatusText()
        {
            if (device.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                // IsCamera picks camera-specific wording; all other product types get the generic
                // device wording.
                if (IsCamera(device.ProductType))
                {
                    return Resources.Camera_ExtendedStatusDescription_InMaintenance;
                }

                return Resources.Device_ExtendedStatusDescription_InMaintenance;
            }

            switch (device.NetworkStatus)
            {
                case NetworkStatus.NoError:
                    {
                        if (HasExpiredCertificate)
                        {
                            if (IsCamera(device.ProductType))
                            {
                                return Resources.Camera_ExtendedStatusDescription_CertificateHasExpired;
                            }
                            return Resources.Device_ExtendedStatusDescription_CertificateHasExpired;
                        }

                        if (HasCertificateAboutToExpire)
                        {
                            if (IsCamera(device.ProductType))
                            {
                                return Resources.Camera_ExtendedStatusDescription_CertificateIsAboutToExpire;
                            }
                            return Resources.Device_ExtendedStatusDescription_CertificateIsAboutToExpire;
                        }
                        if (IsCamera(device.ProductType))
                        {
                            return Resources.Camera_ExtendedStatusDescription_Ok;
                        }
                        return Resources.Device_ExtendedStatusDescription_Ok;
                    }

                case NetworkStatus.HttpAuthenticationRequired:
                    {
                        if (IsCamera(device.ProductType))
                        {
                            return Resources.Camera_ExtendedStatusDescription_CredentialsMismatch;
                        }

                        return Resources.Device_ExtendedStatusDescription_CredentialsMismatch;
                    }

                // Digest errors have a single text for every product type.
                case NetworkStatus.DigestAuthenticationError:
                    {
                        return Resources.Device_ExtendedStatusDescription_DigestError;
                    }

                case NetworkStatus.NotAccessible:
                    {
                        if (IsCamera(device.ProductType))
                        {
                            return Resources.Camera_ExtendedStatusDescription_NotAccessible;
                        }

                        return Resources.Device_ExtendedStatusDescription_NotAccessible;
                    }

                case NetworkStatus.HttpError:
                    {
                        if (IsCamera(device.ProductType))
                        {
                            return Resources.Camera_ExtendedStatusDescription_HttpFailed;
                        }

                        return Resources.Device_ExtendedStatusDescription_HttpFailed;
                    }

                case NetworkStatus.NoContactWithServer:
                    {
                        return Resources.ExtendedStatusDescription_NoContactWithServer;
                    }

                case NetworkStatus.HttpsCertificateAuthorityExpired:
                    {
                        return Resources.Device_HttpsCertificateAuthorityExpired;
                    }

                case NetworkStatus.HttpsCertificateNameMismatch:
                    {
                        return Resources.Device_HttpsCertificateNameMismatch;
                    }

                // Uses a different resource from the short status text for this state, unlike the
                // other two certificate states, which reuse their short texts.
                case NetworkStatus.HttpsCertificateNotTrusted:
                    {
                        return Resources.UntrustedDeviceCertificate_Message;
                    }

                case NetworkStatus.HttpsError:
                    {
                        return Resources.Device_ExtendedStatusDescription_HttpsFailed;
                    }

                case NetworkStatus.HostnameSetNotConnected:
                    {
                        return Resources.Device_ExtendedStatusDescription_NotConnectableOverSetHostname;
                    }

                case NetworkStatus.NoHttpNoHttpsConnection:
                    {
                        return Resources.Device_ExtendedStatusDescription_NoHttpNoHttpsConnection;
                    }

                case NetworkStatus.RequiresRootSetup:
                    {
                        return Resources.Device_ExtendedStatusDescription_RequiresRootSetup;
                    }

                case NetworkStatus.BruteForceTriggered:
                    {
                        return Resources.BruteForceProtectionTriggered_Description;
                    }

                case NetworkStatus.UnsupportedVideoCodec:
                    {
                        return Resources.Device_ExtendedStatusDescription_UnsupportedVideoCodec;
                    }

                case NetworkStatus.UnsupportedAudioCodec:
                    {
                        return Resources.Device_ExtendedStatusDescription_UnsupportedAudioCodec;
                    }

                // Like the short text, an unknown state is logged and treated as healthy, in
                // camera or device wording.
                default:
                    {
                        // If an unsupported network status is introduced, then set it as no error.
                        Log.Error($"Unsupported network status: {device.NetworkStatus}");
                        if (IsCamera(device.ProductType))
                        {
                            return Resources.Camera_ExtendedStatusDescription_Ok;
                        }
                        return Resources.Device_ExtendedStatusDescription_Ok;
                    }
            }
        }

        /// <summary>
        /// Examines the incoming version, if it can be made into a legal version it is. 
        /// Introduced for the scenario where the firmware version has an appendix 
        /// (mostly for versions which are xx.xx.n). The major, and minor versions are hence mandatory.
        /// </summary>
        /// <param name="version"></param>
        /// <returns>new version or 0.0.0.0 if no digits are recognized </returns>
        private static Version TryParseVersion(string version)
        {
            // Null or empty input returns an empty Version, with major and minor 0, without
            // attempting to parse.
            if (string.IsNullOrEmpty(version))
            {
                return new Version();
            }
            // Well-formed strings such as "9.80.3" are returned as parsed, with no cleanup.
            if (System.Version.TryParse(version, out Version result))
            {
                return result;
            }
            // Keeps only digits and dots. Example: "9.80.3b" fails the first parse because "3b" is
            // not a number, and becomes "9.80.3" here.
            string processedVersion = new string(version.Where(x => "0123456789.".Contains(x, System.StringComparison.Ordinal)).ToArray());

            // Version parsing needs at least two parts, so a lone number gets a minor part.
            // Example: "10 beta" becomes "10", then "10.0", which parses to 10.0.
            if (!processedVersion.Contains('.', System.StringComparison.Ordinal))
            {
                processedVersion += ".0";
            }

            // Still-invalid strings fall back to an empty Version. Example: "abc" strips to "",
            // becomes ".0" and fails; "9..1" and strings with more than four parts fail as well.
            if (!System.Version.TryParse(processedVersion, out result))
            {
                return new Version();
            }

            return result;
        }

    }
}

/*
 * View model for one row of the device list, wrapping a ManageableDeviceDto. Nearly every property
 * reads the current DTO on each get, so replacing it through Update changes every displayed value
 * at once. Update itself raises no change notification. Status and extended status texts are
 * chosen with maintenance first, then network status, then certificate expiry. The extended texts
 * use device wording or camera wording depending on the product type. GetFilterableObjects lists
 * the values a text filter can match, including the localized status strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status;
using Client.Properties;
using Client.Themes.Svg;
using CA.Core.Text.FormattingTools;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Common;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    public class DeviceViewModel : Notifier, IFilterable
    {
        #region Instance Content

        /// <summary>
        /// The DTO backing every read-through property; only Update replaces it.
        /// </summary>
        private ManageableDeviceDto device;

        public DeviceViewModel(ManageableDeviceDto device)
        {
            // The constructor goes through Update, so a new instance passes the same id checks and
            // gets DeviceId set.
            Update(device);
        }
        
        public ComparableName Name { get { return new ComparableName(DeviceName.Get(device)); } }
        /// <summary>
        /// Sorting uses the first camera name, or an empty string when the device has none, not the
        /// display name from Name.
        /// </summary>
        public ComparableName SortableName { get { return new ComparableName(device.CameraNames.FirstOrDefault() ?? string.Empty); } }
        public string Model { get { return device.Model; } }
        public string Manufacturer { get { return device.Manufacturer; } }
        public Address Address { get { return new Address(device.Address); } }
        /// <summary>
        /// The port follows HTTPS: with HttpsStatus Enabled, Port 80 and HttpsPort 443, this yields
        /// 443 with the HTTPS flag set; in any other HTTPS state it yields 80.
        /// </summary>
        public AddressAndPort AddressAndPort { get { return new AddressAndPort(device.Address, IsHttpsEnabled ? device.HttpsPort : device.Port, IsHttpsEnabled); } }
        public string LinkAddress { get { return device.LinkAddress; } }
        /// <summary>
        /// Uses the same HTTPS port rule as AddressAndPort.
        /// </summary>
        public string DisplayAddressString { get { return CA.Core.Text.FormattingTools.HyperlinkFormat.LinkName(device.Address, IsHttpsEnabled ? device.HttpsPort : device.Port, IsHttpsEnabled); } }
        public string Hostname { get { return device.HostName; } }
        public string LinkHostname { get { return device.LinkHostName; } }
        public bool IsOnRemoteAccessServer { get; set; }
        /// <summary>
        /// Uses the same HTTPS port rule, applied to the host name instead of the address.
        /// </summary>
        public string DisplayHostnameString { get { return CA.Core.Text.FormattingTools.HyperlinkFormat.LinkName(device.HostName, IsHttpsEnabled ? device.HttpsPort : device.Port, IsHttpsEnabled); } }
        /// <summary>
        /// Always the plain port, whatever the HTTPS state.
        /// </summary>
        public int Port { get { return device.Port; } }
        public ProductType ProductType { get { return device.ProductType; } }
        public string MacAddress { get { return device.MacAddress; } }
        public string FirmwareVersion { get { return device.FirmwareVersion; } }
        /// <summary>
        /// Shows the localized Yes or No.
        /// </summary>
        public string UseDhcpText { get { return device.UseDhcp ? Resources.Yes : Resources.No; } }
        public string UpnpFriendlyName { get { return device.UpnpFriendlyName; } }
        public string ServerName { get { return device.ServerName; } }
        public ApiModeDto ApiMode { get { return device.ApiMode; } }
        public string TagNames
        {
            get
            {
                // Sorts a copy with the default string comparer, so the tags "b, a" in the DTO
                // display as "a, b" and the DTO keeps its order.
                List<string> tagNames = device.TagNames.ToList();
                tagNames.Sort();
                return string.Join(", ", tagNames);
            }
        }
        /// <summary>
        /// Keeps the DTO's camera order; ExtendedCameraNames below lists the same names one per
        /// line.
        /// </summary>
        public string CameraNames { get { return string.Join(", ", device.CameraNames.ToArray()); } }
        public string ExtendedCameraNames { get { return string.Join(Environment.NewLine, device.CameraNames.ToArray()); } }
        public string Status { get { return GetStatusText(); } }
        /// <summary>
        /// Builds a new status object on every get. Only InvalidCredentials gets the status bound
        /// to the edit-credentials command and this row; every other state gets the plain and
        /// extended texts.
        /// </summary>
        public IStatusViewModel StatusViewModel
        {
            get
            {
                var networkStatus = device.NetworkStatus;
                switch (networkStatus)
                {
                    case NetworkStatus.InvalidCredentials:
                        return new InvalidCredentialsStatus(DeviceListCommands.EditCredentialsCommand, this);
                    default:
                        return new TextStatus(GetStatusText(), GetExtendedStatusText());
                }
            }
        }

        public string ExtendedStatus { get { return GetExtendedStatusText(); } }
        /// <summary>
        /// The setter writes into the shared DTO and raises no notification, so computed texts
        /// change only when they are next read.
        /// </summary>
        public NetworkStatus NetworkStatus
        {
            get
            {
                return device.NetworkStatus;
            }
            set
            {
                device.NetworkStatus = value;
            }
        }
        public MaintenanceStatus MaintenanceStatus { get { return device.MaintenanceStatus; } }
        /// <summary>
        /// True for every state except Ok, NoContact included.
        /// </summary>
        public bool HasError { get { return device.NetworkStatus != NetworkStatus.Ok; } }

        public bool HasDeviceError { get { return NetworkStatus != NetworkStatus.Ok && (device.NetworkStatus != NetworkStatus.NoContact || !(device.NetworkStatus == NetworkStatus.CertificateError)); } }

        /// <summary>
        /// True when any certificate is expired or about to expire.
        /// </summary>
        public bool HadDeviceWarnings { get { return (device.HasCertificateAboutToExpire || device.HasExpiredCertificate); } }

        /// <summary>
        /// Faded text is used only for NoContact.
        /// </summary>
        public bool HasFadedText { get { return NetworkStatus == NetworkStatus.NoContact; } }
        /// <summary>
        /// The result is a product template key plus an optional state suffix. For example, a door
        /// controller in maintenance gives NetworkDoorController followed by Maintenance. Encoder
        /// and NVR share one icon, and any unlisted type, including BladeEncoder, falls back to
        /// Camera.
        /// </summary>
        public string IconTemplateKey
        {
            get
            {
                string iconTemplateKey;
                switch (device.ProductType)
                {
                    case ProductType.Encoder:
                    case ProductType.NVR:
                        iconTemplateKey = DeviceIconKeys.Encoder;
                        break;
                    case ProductType.AudioIOModule:
                        iconTemplateKey = DeviceIconKeys.NetworkIOAudioModule;
                        break;
                    case ProductType.DoorController:
                        iconTemplateKey = DeviceIconKeys.NetworkDoorController;
                        break;
                    case ProductType.NetworkSpeaker:
                        iconTemplateKey = DeviceIconKeys.NetworkSpeaker;
                        break;
                    case ProductType.NetworkSwitch:
                        iconTemplateKey = DeviceIconKeys.NetworkSwitch;
                        break;
                    case ProductType.RadarDetector:
                        iconTemplateKey = DeviceIconKeys.NetworkRadarDetector;
                        break;
                    case ProductType.Decoder:
                        iconTemplateKey = DeviceIconKeys.Decoder;
                        break;
                    default:
                        iconTemplateKey = DeviceIconKeys.Camera;
                        break;
                }

                string iconStateKeyPostfix;
                // Maintenance takes precedence over the error suffix.
                if (MaintenanceStatus == MaintenanceStatus.In)
                {
                    iconStateKeyPostfix = DeviceIconKeys.Maintenance;
                }
                else if (HasDeviceError)
                {
                    iconStateKeyPostfix = DeviceIconKeys.Disconnected;
                }
                else
                {
                    iconStateKeyPostfix = string.Empty;
                }

                return iconTemplateKey + iconStateKeyPostfix;
            }
        }

        public string Dot1XStatus
        {
            get
            {
                // Any value not listed shows as an empty string, which also leaves the filter
                // nothing to match for this column.
                switch (device.Dot1XStatus)
                {
                    case Dot1XStatusDto.Disabled:
                        return Resources.CertificateManagement_Dot1XStatus_Disabled;
                    case Dot1XStatusDto.Enabled:
                        return Resources.CertificateManagement_Dot1XStatus_Enabled;
                    case Dot1XStatusDto.UnsupportedFirmware:
                        return Resources.CertificateManagement_Dot1XStatus_UnsupportedFirmware;
                    case Dot1XStatusDto.MissingCertificate:
                        return Resources.CertificateManagement_Dot1XStatus_MissingCertificate;
                    case Dot1XStatusDto.UnsupportedDevice:
                        return Resources.CertificateManagement_Dot1XStatus_UnsupportedDevice;
                    case Dot1XStatusDto.MultipleCertificates:
                        return Resources.CertificateManagement_Dot1XStatus_MultipleCertificates;
                    default:
                        return string.Empty;
                }
            }
        }

        public bool HasCertificateSupport {get { return device.HasCertificateSupport; }}
        public bool HasExpiredCertificate { get { return device.HasExpiredCertificate; } }
        public bool HasCertificateAboutToExpire { get { return device.HasCertificateAboutToExpire; } }
        /// <summary>
        /// Only Enabled counts; states such as MissingCertificate leave the address properties on
        /// the plain port.
        /// </summary>
        public bool IsHttpsEnabled { get { return device.HttpsStatus == HttpsStatusDto.Enabled; } }
        public string HttpsStatus
        {
            get
            {
                // Unlisted values show as an empty string, as in Dot1XStatus.
                switch (device.HttpsStatus)
                {
                    case HttpsStatusDto.Disabled:
                        return Resources.CertificateManagement_HttpsStatus_Disabled;
                    case HttpsStatusDto.Enabled:
                        return Resources.CertificateManagement_HttpsStatus_Enabled;
                    case HttpsStatusDto.UnsupportedFirmware:
                        return Resources.CertificateManagement_HttpsStatus_UnsupportedFirmware;
                    case HttpsStatusDto.MissingCertificate:
                        return Resources.CertificateManagement_HttpsStatus_MissingCertificate;
                    case HttpsStatusDto.UnsupportedDevice:
                        return Resources.CertificateManagement_HttpsStatus_UnsupportedDevice;
                    case HttpsStatusDto.MultipleCertificates:
                        return Resources.CertificateManagement_HttpsStatus_MultipleCertificates;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Set in Update rather than computed, so it always matches the DTO last accepted.
        /// </summary>
        internal IdDto DeviceId { get; private set; }
        internal int? Version { get { return device.Version; } }
        /// <summary>
        /// An explicit conversion of the DTO's Guid server id.
        /// </summary>
        internal ServerId ServerId { get { return (ServerId)device.ServerId; } }
        /// <summary>
        /// Prefers the host name when one is set and falls back to the address otherwise.
        /// </summary>
        internal Address DisplayAddress { get { return string.IsNullOrEmpty(Hostname) ? Address : new Address(Hostname); } }
        internal ManageableDeviceDto Device { get { return device; } }

        public object[] GetFilterableObjects()
        {
            // The values searched by the list filter; Status, Dot1XStatus and HttpsStatus are
            // localized, so a filter matches the displayed wording.
            return new object[]{Name, Model, Manufacturer, AddressAndPort, Hostname, MacAddress, Status, FirmwareVersion, UseDhcpText, UpnpFriendlyName, CameraNames, TagNames, ServerName, Dot1XStatus, HttpsStatus };
        }

        internal void Update(ManageableDeviceDto updatedDevice)
        {
            // Both checks run before the assignment, because DeviceId needs a non-empty server id
            // and reads Id.Value.
            Telvonex.Core.Contracts.Parameter.Requires(updatedDevice.ServerId != Guid.Empty);
            Telvonex.Core.Contracts.Parameter.Requires(updatedDevice.Id.HasValue);

            device = updatedDevice;
            // device and DeviceId are set together here, so they always describe the same DTO.
            DeviceId = new IdDto(device.ServerId, device.Id.Value);
        }

        #endregion

        #region Status Text

        #region Device's stuff

        /// <summary>
        /// Chooses device wording or camera wording for extended texts. The listed non-camera
        /// product types return true; cameras and any other type use camera wording.
        /// </summary>
        private static bool IsDevice(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.Encoder:
                case ProductType.AudioIOModule:
                case ProductType.NVR:
                case ProductType.BladeEncoder:
                case ProductType.Decoder:
                case ProductType.DoorController:
                case ProductType.NetworkSpeaker:
                case ProductType.NetworkSwitch:
                case ProductType.RadarDetector:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Maintenance overrides every network state. Under Ok, an expired certificate wins over
        /// one about to expire, so a device with both flags shows the expired text.
        /// </summary>
        private string GetStatusText()
        {
            MaintenanceStatus maintenanceStatus = device.MaintenanceStatus;
            switch (maintenanceStatus)
            {
                case MaintenanceStatus.In:
                    return Resources.Device_StatusDescription_InMaintenance;
                default:
                    {
                        switch (device.NetworkStatus)
                        {
                            case NetworkStatus.Ok:

                                if (HasExpiredCertificate)
                                    return Resources.Device_StatusDescription_CertificateHasExpired;

                                if (HasCertificateAboutToExpire)
                                    return Resources.Device_StatusDescription_CertificateIsAboutToExpire;

                                return Resources.Device_StatusDescription_Ok;
                            case NetworkStatus.InvalidCredentials:
                                return Resources.Device_StatusDescription_CredentialsMismatch;
                            case NetworkStatus.DigestAuthenticationFailed:
                                return Resources.Device_StatusDescription_DigestError;
                            case NetworkStatus.NotAccessible:
                                return Resources.Device_StatusDescription_NotAccessible;
                            case NetworkStatus.HttpFailed:
                                return Resources.Device_StatusDescription_HttpFailed;
                            case NetworkStatus.HttpsFailed:
                                return Resources.Device_StatusDescription_HttpsFailed;
                            case NetworkStatus.NoHttpNorHttpsConnection:
                                return Resources.Device_StatusDescription_NoHttpNoHttpsConnection;
                            case NetworkStatus.NoContact:
                                return Resources.Device_StatusDescription_NoContactWithServer;
                            case NetworkStatus.CertificateError:
                                return Resources.Device_StatusDescription_CertificateUnknown;
                            default:
                                // An unknown network status is logged and shown as Ok.
                                Log.Error("Unsupported network status: " + device.NetworkStatus);
                                return Resources.Device_StatusDescription_Ok;
                        }
                    }
            }
        }

        /// <summary>
        /// Get the extended text for the Status of the camera from device
        /// </summary>
        /// <returns>Text status</returns>
        private string GetExtendedStatusText()
        {
            // Follows the same precedence as GetStatusText. DigestAuthenticationFailed,
            // CertificateError, HttpsFailed and NoHttpNorHttpsConnection always use device
            // wording, and NoContact uses one shared text for every product type.
            MaintenanceStatus maintenanceStatus = device.MaintenanceStatus;
            switch (maintenanceStatus)
            {
                case MaintenanceStatus.In:
                    return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_InMaintenance : Resources.Camera_ExtendedStatusDescription_InMaintenance;
                default:
                    {
                        switch (device.NetworkStatus)
                        {
                            case NetworkStatus.Ok:
                                // The expired check runs first, so it wins when both certificate
                                // flags are set.
                                if (HasExpiredCertificate)
                                    return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_CertificateHasExpired : Resources.Camera_ExtendedStatusDescription_CertificateHasExpired;

                                if (HasCertificateAboutToExpire)
                                    return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_CertificateIsAboutToExpire : Resources.Camera_ExtendedStatusDescription_CertificateIsAboutToExpire;

                                return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_Ok : Resources.Camera_ExtendedStatusDescription_Ok;
                            case NetworkStatus.InvalidCredentials:
                                return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_CredentialsMismatch : Resources.Camera_ExtendedStatusDescription_CredentialsMismatch;
                            case NetworkStatus.DigestAuthenticationFailed:
                                return Resources.Device_ExtendedStatusDescription_DigestError;
                            case NetworkStatus.NotAccessible:
                                return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_NotAccessible : Resources.Camera_ExtendedStatusDescription_NotAccessible;
                            case NetworkStatus.HttpFailed:
                                return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_HttpFailed : Resources.Camera_ExtendedStatusDescription_HttpFailed;
                            case NetworkStatus.NoContact:
                                return Resources.ExtendedStatusDescription_NoContactWithServer;
                            case NetworkStatus.CertificateError:
                                return Resources.Device_ExtendedStatusDescription_CertificateUnknown;
                            case NetworkStatus.HttpsFailed:
                                return Resources.Device_ExtendedStatusDescription_HttpsFailed;
                            case NetworkStatus.NoHttpNorHttpsConnection:
                                return Resources.Device_ExtendedStatusDescription_NoHttpNoHttpsConnection;
                            default:
                                // Unknown states are logged and fall back to the Ok text for the
                                // product type.
                                Log.Error("Unsupported network status: " + device.NetworkStatus);
                                return IsDevice(device.ProductType) ? Resources.Device_ExtendedStatusDescription_Ok : Resources.Camera_ExtendedStatusDescription_Ok;
                        }
                    }
            }
        }

        #endregion
    }
}

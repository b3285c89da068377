/*
 * Wraps one discovered device dto as a bindable row for a device list, reading model, addresses,
 * port and error flags straight from the dto. It also holds the user's credentials and host-name
 * preference, which start at the VAPIX API defaults and true. Display address, status text and
 * HasError are computed on each read from the dto and that preference. The error setters, Model,
 * Update and UpdateIpAndError change the dto and then re-notify every property so those computed
 * values refresh.
 */
using Telvonex.Core.Contracts;
using Telvonex.Net.Vapix;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Network;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using System.Linq.Expressions;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class DiscoveredAuxDeviceViewModel : Notifier, IFilterable
    {
        /// <summary>
        /// The wrapped dto is the only backing store for model, addresses and error flags; Update
        /// replaces it, while UpdateIpAndError and the error setters mutate it in place.
        /// </summary>
        private DiscoveredDeviceDto device;

        public DiscoveredAuxDeviceViewModel(DiscoveredDeviceDto device, string name)
        {
            Name = name;
            
            Parameter.RequiresNotNull(device);
            
            this.device = device;
            // Credentials are plain auto-properties, so editing them raises no change
            // notification.
            UserName = VapixApi.DefaultAdminUser;
            Password = VapixApi.DefaultPassword;
            UseHostNameWhenPossible = true;
            // SupportsDigest and IsHttpsEnabled are copied once here; Update and UpdateIpAndError
            // leave them unchanged, so they keep the values of the first dto.
            SupportsDigest = device.IsSupportingDigest;
            IsHttpsEnabled = device.IsHttpsEnabled;
        }

        public string Name { get; set; }
        
        public bool IsChecked
        {
            get { return Property(() => IsChecked); }
            set { Property(() => IsChecked, value); }
        }
        
        public string Model
        {
            get { return device.Model; }
            set
            {
                device.Model = value;
                // Notifies all properties rather than Model alone; the computed getters
                // (DisplayAddress, Status, HasError) have no notification of their own, so every
                // dto change in this class goes through this call.
                NotifyAllPropertiesChanged();
            }
        }

        public Address DisplayAddress
        {
            get
            {                
                // The host name wins only when it is non-empty and the preference is on; e.g.
                // HostName "cam1" with the flag off still shows the IP address.
                if (!string.IsNullOrEmpty(HostName) && UseHostNameWhenPossible)
                {
                    return new Address(HostName);
                }
                return new Address(IpAddress);
            }
        }
        
        public int Port
        {
            get { return device.Port; }
        }
        
        public ApiModeDto ApiMode
        {
            get { return device.ApiMode; }
        }

        public string MacAddress
        {
            get { return device.MacAddress; }
        }

        public string SerialNumber
        {
            get { return device.SerialNumber; }
        }
        
        public string DiscoveryId
        {
            get { return device.DiscoveryId; }
        }

        public bool SupportsDigest { get; private set; }
        
        public string Status
        {
            get { return GetStatusText(); }
        }
        
        public bool HasError
        {
            get
            {
                // Any credential status other than Valid counts as an error, alongside the
                // firmware, communication and model flags.
                return this.CredentialStatus != CredentialStatus.Valid
                    || this.IsFirmwareObsolete || this.IsCommunicationError || this.IsModelNotSupported;
            }
        }
        
        public string UserName { get; set; }
        
        public string Password { get; set; }
        
        public bool UseHostNameWhenPossible
        {
            get
            {
                return Property(() => UseHostNameWhenPossible);
            }
            set
            {
                Property(() => UseHostNameWhenPossible, value);
                // Re-notifies everything because DisplayAddress depends on this flag.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsHttpsEnabled { get; set; }

        public RequiredSecurityMode RequiredSecurityMode
        {
            get
            {
                // Without HTTPS, Digest is required whatever SupportsDigest says; with HTTPS, the
                // HTTPS and self-signed HTTPS flags are combined.
                if (!this.IsHttpsEnabled)
                {
                    return RequiredSecurityMode.Digest;
                }
                return RequiredSecurityMode.Https | RequiredSecurityMode.HttpsSelfSigned;
            }
        }

        public Telvonex.ClientCommunication.Servers.ServerId ServerId
        {
            get
            {
                return (Telvonex.ClientCommunication.Servers.ServerId)device.ServerId;
            }
        }

        internal string IpAddress
        {
            get
            {
                return device.IpAddress;
            }
        }

        internal string InterfaceId
        {
            get
            {
                return device.InterfaceId;
            }
        }

        internal string HostName
        {
            get
            {
                return device.HostName;
            }
        }

        internal CredentialStatus CredentialStatus
        {
            get { return device.ErrorStatusDto.CredentialStatus; }
            set
            {
                // The equality guard skips notification when the value is unchanged; the other
                // error setters follow the same pattern.
                if (device.ErrorStatusDto.CredentialStatus != value)
                {
                    device.ErrorStatusDto.CredentialStatus = value;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        internal bool IsFirmwareObsolete
        {
            get
            {
                return device.ErrorStatusDto.IsFirmwareObsolete;
            }
            set
            {
                if (device.ErrorStatusDto.IsFirmwareObsolete != value)
                {
                    device.ErrorStatusDto.IsFirmwareObsolete = value;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        internal bool IsModelNotSupported
        {
            get
            {
                return device.ErrorStatusDto.IsModelNotSupported;
            }
            set
            {
                if (device.ErrorStatusDto.IsModelNotSupported != value)
                {
                    device.ErrorStatusDto.IsModelNotSupported = value;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        internal bool IsCommunicationError
        {
            get
            {
                return device.ErrorStatusDto.IsCommunicationError;
            }
            set
            {
                if (device.ErrorStatusDto.IsCommunicationError != value)
                {
                    device.ErrorStatusDto.IsCommunicationError = value;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public object[] GetFilterableObjects() 
        {
            // Values a text filter matches against; Status is null for a device without errors.
            return new object[] { Model, DisplayAddress, Port, MacAddress, Status };
        }

        internal void Update(DiscoveredDeviceDto updatedDevice)
        {
            // Swaps the whole dto, so credentials and the host-name preference held on this view
            // model survive while all dto-backed values change.
            this.device = updatedDevice;
            NotifyAllPropertiesChanged();
        }

        internal void UpdateIpAndError(DiscoveredDeviceDto updatedDevice)
        {
            // Patches only the IP address and error status into the current dto object, keeping
            // its host name, model and other fields.
            this.device.IpAddress = updatedDevice.IpAddress;
            this.device.ErrorStatusDto = updatedDevice.ErrorStatusDto;
            NotifyAllPropertiesChanged();
        }

        private string GetStatusText()
        {
            // Checks run in priority order and the first match wins: a device that is both
            // unsupported and unreachable shows only the model-not-supported text; null means
            // there is no status to show.
            if (device.ErrorStatusDto.IsModelNotSupported)
            {
                return Properties.Resources.DeviceStatus_ModelNotSupported;
            }

            if (device.ErrorStatusDto.IsCommunicationError)
            {
                return Properties.Resources.DeviceStatus_CommunicationError;
            }

            if (device.ErrorStatusDto.HasInvalidCredentials)
            {
                return Properties.Resources.DeviceStatus_EnterPassword;
            }

            if (device.ErrorStatusDto.IsFirmwareObsolete)
            {
                return Properties.Resources.DeviceStatus_ObsoleteFirmware;
            }
            return null;
        }
    }
}

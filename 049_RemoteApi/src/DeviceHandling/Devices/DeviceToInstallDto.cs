/*
 * Describes a device to install with its name, display address and password, in one of two shapes.
 * The first constructor wraps an AddDeviceDto. The second carries the connection, API mode, MAC
 * address, discovery id and HTTPS options directly and leaves Device null.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Devices
{
    [DataContract]
    public class DeviceToInstallDto : Dto
    {
        /// <summary>
        /// This form sets only Device, Password, Name and DisplayAddress. SiteDesignerId,
        /// Description, DeviceConnection, MacAddress, DiscoveryId and HttpsOptions stay null,
        /// ApiMode keeps its default value and AllowOtherSecurityMode stays false.
        /// </summary>
        public DeviceToInstallDto(Guid serverid, AddDeviceDto device, string name, string displayAddress, string password) : base(serverid)
        {
            Device = device;
            Password = password;
            Name = name;
            DisplayAddress = displayAddress;
        }

        /// <summary>
        /// The form the add-device wizard sends: the discovered device as found. siteDesignerId is null
        /// when no site plan device was chosen.
        /// </summary>
        public DeviceToInstallDto(Guid serverid, string siteDesignerId, string name, string displayAddress, string password, string description,
            DeviceConnection deviceConnection, ApiModeDto apiMode, string macAddress, string discoveryId, bool allowOtherSecurityMode, HttpsOptions httpsOptions) : base(serverid)
        {
            SiteDesignerId = siteDesignerId;
            Name = name;
            DisplayAddress = displayAddress;
            Password = password;
            Description = description;
            DeviceConnection = deviceConnection;
            ApiMode = apiMode;
            MacAddress = macAddress;
            DiscoveryId = discoveryId;
            AllowOtherSecurityMode = allowOtherSecurityMode;
            HttpsOptions = httpsOptions;
        }

        /// <summary>
        /// Device is non-null only when the first constructor received a non-null AddDeviceDto, and
        /// with the second constructor it is always null, so readers should branch on it before
        /// using the members below.
        /// </summary>
        [DataMember]
        public string SiteDesignerId { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; private set; }

        [DataMember]
        public ApiModeDto ApiMode { get; private set; }

        [DataMember]
        public string MacAddress { get; private set; }

        [DataMember]
        public string DiscoveryId { get; private set; }

        [DataMember]
        public bool AllowOtherSecurityMode { get; private set; }

        [DataMember]
        public HttpsOptions HttpsOptions { get; private set; }

        [DataMember]
        public AddDeviceDto Device { get; private set; }
        
        [DataMember]
        public string Name { get; private set; }
        
        [DataMember]
        public string DisplayAddress { get; private set; }
        
        [DataMember]
        public string Password { get; private set; }
    }
}

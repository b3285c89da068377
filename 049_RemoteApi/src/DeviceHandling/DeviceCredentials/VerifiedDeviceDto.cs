using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceCredentials
{
    /// <summary>
    /// Dto containing information about a device that has been verified either as a managed or unmanaged device.
    /// </summary>
    [DataContract]
    public class VerifiedDeviceDto
    {
        /// <summary>
        /// Result of verifying a device as managed or unmanaged. Unlike most types here, it does
        /// not derive from Dto, so it carries no server id. ErrorStatusDto reports how discovery
        /// and validation went for this device.
        /// </summary>
        public VerifiedDeviceDto(
            Guid deviceIdentifier,
            string macAddress,
            string model,
            string manufacturer,
            bool isPasswordProtected,
            int maxPasswordLength,
            DeviceDiscovery.ErrorStatusDto errorStatusDto,
            bool isSupportingHttps,
            bool isSupportingDigest,
            string interfaceId
            )
        {
            DeviceIdentifier = deviceIdentifier;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
            // MaxPasswordLength is the longest password the device accepts. IsSupportingHttps and
            // IsSupportingDigest describe what the device expects, which a caller can use when it
            // builds the matching ConnectionInfoDto.
            IsPasswordProtected = isPasswordProtected;
            MaxPasswordLength = maxPasswordLength;
            ErrorStatusDto = errorStatusDto;
            IsSupportingHttps = isSupportingHttps;
            IsSupportingDigest = isSupportingDigest;
            InterfaceId = interfaceId;
        }

        /// <summary>
        /// Identifier of the device, as supplied or returned from the device discovery.
        /// </summary>
        [DataMember]
        public Guid DeviceIdentifier { get; private set; }

        /// <summary>
        /// Mac address of the device.
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// Model string of the device.
        /// </summary>
        [DataMember]
        public string Model { get; private set; }

        /// <summary>
        /// Manufacturer of the device.
        /// </summary>
        [DataMember]
        public string Manufacturer { get; private set; }

        /// <summary>
        /// <see langword="true"/> if the device is password protected.
        /// </summary>
        [DataMember]
        public bool IsPasswordProtected { get; private set; }

        /// <summary>
        /// Max length allowed for password.
        /// </summary>
        [DataMember]
        public int MaxPasswordLength { get; private set; }

        /// <summary>
        /// Information about the discovery and validation of the device.
        /// </summary>
        [DataMember]
        public DeviceDiscovery.ErrorStatusDto ErrorStatusDto { get; private set; }

        /// <summary>
        /// <see langword="true"/> if the device is supporting / expecting https.
        /// </summary>
        [DataMember]
        public bool IsSupportingHttps { get; private set; }

        /// <summary>
        /// The name the add-device pages give IsSupportingHttps.
        /// </summary>
        public bool IsHttpsEnabled => IsSupportingHttps;

        /// <summary>
        /// <see langword="true"/> if the device is supporting / expecting digest authentication.
        /// </summary>
        [DataMember]
        public bool IsSupportingDigest { get; private set; }

        /// <summary>
        /// Id of the interface on the device.
        /// </summary>
        [DataMember]
        public string InterfaceId { get; private set; }
    }
}

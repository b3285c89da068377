/*
 * Describes one device found by discovery, as carried in DiscoveredDeviceResultDto. The
 * constructor copies twenty values into get-only properties, so those stay fixed for the object's
 * lifetime. A second group of members with public setters (connection, password policies, proposed
 * name, firmware, encodings and security options) is filled in by assignment after construction.
 * Readers of that second group get null or false until something sets them, except
 * SupportedVideoEncodings, which starts as an empty array.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.UserHandling;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    [DataContract]
    #pragma warning disable 1591
    public class NewDeviceDto : Dto
    {
        /// <summary>
        /// The parameter order differs from the property order; each argument goes to the property
        /// of the same name with no checks, so null strings and a zero port pass through unchanged.
        /// </summary>
        public NewDeviceDto(
            ProductType productType,
            bool isCamera,
            string communicationAddress,
            int httpPort,
            string hostName,
            ApiModeDto apiModeDto,
            string discoveryId,
            string macAddress,
            string model,
            string manufacturer,
            bool? isPasswordProtected,
            int maxPasswordLength,
            ErrorStatusDto errorStatusDto,
            string interfaceId,
            bool isSupportingDigest,
            bool isSupportingMotion,
            bool isCredentialVerified,
            string videoViewToken,
            string videoViewName,
            bool hasMultipleViewAreas)
        {
            ProductType = productType;
            IsCamera = isCamera;
            CommunicationAddress = communicationAddress;
            HttpPort = httpPort;
            HostName = hostName;
            ApiModeDto = apiModeDto;
            DiscoveryId = discoveryId;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
            IsPasswordProtected = isPasswordProtected;
            MaxPasswordLength = maxPasswordLength;
            ErrorStatusDto = errorStatusDto;
            InterfaceId = interfaceId;
            IsSupportingDigest = isSupportingDigest;
            IsSupportingMotion = isSupportingMotion;
            IsCredentialVerified = isCredentialVerified;
            VideoViewToken = videoViewToken;
            VideoViewName = videoViewName;
            HasMultipleViewAreas = hasMultipleViewAreas;
        }

        /// <summary>
        /// Get-only auto-properties like this one can be assigned only in the constructor, so
        /// changing one means building a new instance.
        /// </summary>
        [DataMember]
        public string CommunicationAddress { get;  }

        [DataMember]
        public ProductType ProductType { get; }

        [DataMember]
        public bool IsCamera { get; }

        [DataMember]
        public int HttpPort { get; }

        [DataMember]
        public string HostName { get; }

        [DataMember]
        public ApiModeDto ApiModeDto { get; }

        [DataMember]
        public string DiscoveryId { get; }

        [DataMember]
        public string MacAddress { get; }

        [DataMember]
        public string Model { get; }

        [DataMember]
        public string Manufacturer { get; }

        /// <summary>
        /// A nullable bool keeps a third state, null, apart from false; compare with == true or
        /// check HasValue rather than casting.
        /// </summary>
        [DataMember]
        public bool? IsPasswordProtected { get; }

        [DataMember]
        public int MaxPasswordLength { get; }

        [DataMember]
        public ErrorStatusDto ErrorStatusDto { get; }

        [DataMember]
        public string VideoViewToken { get; }

        [DataMember]
        public string VideoViewName { get; }
        [DataMember]
        public bool HasMultipleViewAreas { get; }

        [DataMember]
        public string InterfaceId { get; }

        [DataMember]
        public bool IsSupportingDigest { get; }

        [DataMember]
        public bool IsSupportingMotion { get; }

        [DataMember]
        public bool IsCredentialVerified { get; }

        // What the newer discovery pages read.
        [DataMember]
        public DeviceConnection DeviceConnection { get; set; }

        /// <summary>
        /// From here on, members have public setters and are not in the constructor, so code that
        /// builds an instance must assign them separately.
        /// </summary>
        [DataMember]
        public PasswordPolicies PasswordPolicies { get; set; }

        [DataMember]
        public string ProposedName { get; set; }

        [DataMember]
        public string FirmwareVersion { get; set; }

        [DataMember]
        public bool IsFirmwareSupported { get; set; }

        [DataMember]
        public string EmbeddedDevelopmentVersion { get; set; }

        /// <summary>
        /// Starts as an empty array, so a device built through the constructor whose encodings were
        /// never set reports none instead of null.
        /// </summary>
        [DataMember]
        public VideoEncodingDto[] SupportedVideoEncodings { get; set; } = new VideoEncodingDto[0];

        [DataMember]
        public bool AllowOtherSecurityMode { get; set; }

        [DataMember]
        public HttpsOptions HttpsOptions { get; set; }

    }
}

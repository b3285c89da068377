#region Import Directives
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using ApiMode = WindowsClientApi.DeviceHandling.Devices.ApiModeDto;
#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// Data transfer class for discovered cameras.
    /// </summary>
    [DataContract]
    public class DiscoveredCameraDto : Dto
    {
        /// <summary>
        /// The constructor of <see cref="DiscoveredCameraDto"/>.
        /// </summary>
        /// <param name="communicationAddress">The IP address of the device</param>
        /// <param name="httpPort">The HTTP port of the device</param>
        /// <param name="hostName">The host name of the device</param>
        /// <param name="apiModeDto">The API mode supported by the device</param>
        /// <param name="discoveryId">An identification string for the device</param>
        /// <param name="macAddress">The MAC address of the device</param>
        /// <param name="model">The model of the device</param>
        /// <param name="manufacturer">The manufacturer of the device</param>
        /// <param name="isPasswordProtected">True if the device is password protected</param>
        /// <param name="maxPasswordLength">The max length if available the password protected</param>
        /// <param name="videoViewName">The name of a video view area if available</param>
        /// <param name="videoViewToken">The token of a video view area if available</param>
        /// <param name="errorStatusDto">Status if there has been any error during discovery or verification of the device</param>
        /// <param name="hasMultipleViewAreas">Multisensor or Multichannel</param>
        /// <param name="interfaceId">Id from a device interface</param>
        public DiscoveredCameraDto(string communicationAddress, int httpPort, string hostName,
            ApiMode apiModeDto, string discoveryId, string macAddress, string model, string manufacturer,
            bool? isPasswordProtected, int maxPasswordLength, string videoViewName, string videoViewToken,
            ErrorStatusDto errorStatusDto, bool hasMultipleViewAreas, string interfaceId, bool isSupportingDigest,
            bool isCredentialVerified
            )
        {
            // Each argument is stored as given, with no checks or defaults. Null strings and a
            // zero port pass through. ServerId comes from Dto.ServerGuid through the base
            // constructor.
            VideoViewName = videoViewName;
            VideoViewToken = videoViewToken;
            CommunicationAddress = communicationAddress;
            HttpPort = httpPort;
            HostName = hostName;
            ApiModeDto = apiModeDto;
            DiscoveryId = discoveryId;
            MacAddress = macAddress;
            Model = model;
            Manufacturer = manufacturer;
            // Null is kept as a third state, apart from true and false, so readers must handle it.
            IsPasswordProtected = isPasswordProtected;
            // No range is enforced. The value is taken as given even when the device is not
            // password protected.
            MaxPasswordLength = maxPasswordLength;
            // The error status is kept by reference, not copied. Its setters are public, so a
            // change through another holder of the same instance shows here. Use
            // ErrorStatusDto.Clone for a separate copy.
            this.ErrorStatusDto = errorStatusDto;
            HasMultipleViewAreas = hasMultipleViewAreas;
            InterfaceId = interfaceId;
            IsSupportingDigest = isSupportingDigest;
            IsCredentialVerified = isCredentialVerified;
        }

        /// <summary>
        /// The form the add-device wizard uses: the address and port are those of the device connection.
        /// </summary>
        public DiscoveredCameraDto(WindowsClientApi.DeviceHandling.Devices.DeviceConnection deviceConnection,
            ApiMode apiModeDto, string discoveryId, string macAddress, string model, string manufacturer,
            bool? isPasswordProtected, int maxPasswordLength, string videoViewName, string videoViewToken,
            ErrorStatusDto errorStatusDto, bool hasMultipleViewAreas, bool isCredentialVerified)
            : this(deviceConnection?.MainAddress, deviceConnection?.HttpPort ?? 0, deviceConnection?.Hostname, apiModeDto, discoveryId,
                macAddress, model, manufacturer, isPasswordProtected, maxPasswordLength, videoViewName, videoViewToken, errorStatusDto,
                hasMultipleViewAreas, null, false, isCredentialVerified)
        {
            DeviceConnection = deviceConnection;
        }

        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.DeviceConnection DeviceConnection { get; private set; }

        /// <summary>
        /// The IP address of the device.
        /// </summary>
        [DataMember]
        public string CommunicationAddress { get; }

        /// <summary>
        /// The HTTP port of the device.
        /// </summary>
        [DataMember]
        public int HttpPort { get; }

        /// <summary>
        /// The host name of the device.
        /// </summary>
        [DataMember]
        public string HostName { get; }

        /// <summary>
        /// The API mode supported by the device.
        /// </summary>
        [DataMember]
        public ApiMode ApiModeDto { get; }

        /// <summary>
        /// An identification string for the device.
        /// </summary>
        [DataMember]
        public string DiscoveryId { get; }

        /// <summary>
        /// The MAC address of the device.
        /// </summary>
        [DataMember]
        public string MacAddress { get; }

        /// <summary>
        /// The model of the device.
        /// </summary>
        [DataMember]
        public string Model { get; }

        /// <summary>
        /// The manufacturer of the device.
        /// </summary>
        [DataMember]
        public string Manufacturer { get; }

        /// <summary>
        /// True if the device is password protected.
        /// </summary>
        [DataMember]
        public bool? IsPasswordProtected { get; }

        /// <summary>
        /// The max length if available the password protected.
        /// </summary>
        [DataMember]
        public int MaxPasswordLength { get; }

        /// <summary>
        /// Status if there has been any error during discovery or verification of the device.
        /// </summary>
        [DataMember]
        public ErrorStatusDto ErrorStatusDto { get; }
        
        /// <summary>
        /// The token of a video view area if available.
        /// </summary>
        [DataMember]
        public string VideoViewToken { get; }

        /// <summary>
        /// The name of a video view area if available.
        /// </summary>
        [DataMember]
        public string VideoViewName { get; }

        /// <summary>
        /// True for multisensor or multichannel devices, as the constructor documentation states.
        /// </summary>
        [DataMember]
        public bool HasMultipleViewAreas { get; }

        /// <summary>
        /// Id of a device interface 
        /// </summary>
        [DataMember]
        public string InterfaceId { get; }

        /// <summary>
        /// Whether the device supports digest authentication, taken only from the constructor
        /// argument.
        /// </summary>
        [DataMember]
        public bool IsSupportingDigest { get; }

        /// <summary>
        /// Taken only from the constructor argument. Nothing here ties it to
        /// ErrorStatusDto.CredentialStatus.
        /// </summary>
        [DataMember]
        public bool IsCredentialVerified { get; }

        /// <summary>
        /// The name of the camera's view area (its video source), as the setup wizard lists it.
        /// </summary>
        [DataMember]
        public string ViewAreaName { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Identifies the camera and view area across searches.
        /// </summary>
        [DataMember]
        public string UniqueId { get; set; }

        [DataMember]
        public int VideoSource { get; set; }
    }
}

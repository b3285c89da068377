#region Import Directives

using System.Runtime.Serialization;
using WindowsClientApi.Common;
using ApiMode = WindowsClientApi.DeviceHandling.Devices.ApiModeDto;

#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// Data transfer class for discovery of devices.
    /// </summary>
    [DataContract]
    public class DiscoveredDeviceDto : Dto
    {
        /// <summary>
        /// The constructor of <see cref="DiscoveredDeviceDto"/>;
        /// </summary>
        /// <param name="ipAddress">The IP address of the device.</param>
        /// <param name="httpPort">The HTTP port of the device.</param>
        /// <param name="hostName">The host name of the device.</param>
        /// <param name="apiMode">The API mode supported by the device.</param>
        /// <param name="macAddress">The MAC address of the device.</param>
        /// <param name="discoveryId">An identification string for the device.</param>
        /// <param name="model">The model of the device.</param>
        /// <param name="manufacturer">The manufacturer of the device.</param>
        /// <param name="isPasswordProtected">True if the device is password protected.</param>
        /// <param name="maxPasswordLength">Max password-length if password protected.</param>
        /// <param name="isSupportingHttps">Supports https (secure HTTP).</param>
        /// <param name="isSupportingDigest">Supports secure authentication.</param>
        /// <param name="errorStatusDto">Status of the error.</param>
        /// <param name="interfaceId">Hardware address of device interface.</param>
        public DiscoveredDeviceDto(string ipAddress, int httpPort, string hostName, ApiMode apiMode, string macAddress,
            string discoveryId, string model, string manufacturer, bool? isPasswordProtected, int maxPasswordLength,
            bool isSupportingHttps, bool isSupportingDigest, ErrorStatusDto errorStatusDto, string interfaceId)
        {
            // The base constructor stamps ServerId with Dto.ServerGuid as it stands at this
            // moment. No argument is validated. IpAddress has a public setter, so it can be
            // replaced after construction, unlike HttpPort.
            IpAddress = ipAddress;
            HttpPort = httpPort;
            HostName = hostName;
            ApiMode = apiMode;
            MacAddress = macAddress;
            DiscoveryId = discoveryId;
            Model = model;
            Manufacturer = manufacturer;
            // Null is kept as a state separate from false. The public setter lets it be filled in
            // later.
            IsPasswordProtected = isPasswordProtected;
            // Taken as given. Nothing checks it against IsPasswordProtected.
            MaxPasswordLength = maxPasswordLength;
            IsSupportingHttps = isSupportingHttps;
            IsSupportingDigest = isSupportingDigest;
            // The error status is stored by reference. The public setter lets a caller swap in
            // another instance, such as a clone.
            ErrorStatusDto = errorStatusDto;
            InterfaceId = interfaceId;
        }

        /// <summary>
        /// The IP address of the device.
        /// </summary>
        [DataMember]
        public string IpAddress { get; set; }

        /// <summary>
        /// The HTTP port of the device.
        /// </summary>
        [DataMember]
        public int HttpPort { get; }

        /// <summary>
        /// The name the add-device pages give HttpPort.
        /// </summary>
        public int Port => HttpPort;

        /// <summary>
        /// The name the add-device pages give IsSupportingHttps.
        /// </summary>
        public bool IsHttpsEnabled => IsSupportingHttps;

        /// <summary>
        /// The serial number of a device is its MAC address.
        /// </summary>
        public string SerialNumber => MacAddress;

        /// <summary>
        /// The host name of the device.
        /// </summary>
        [DataMember]
        public string HostName { get; }

        /// <summary>
        /// The API mode supported by the device.
        /// </summary>
        [DataMember]
        public ApiMode ApiMode { get; }

        /// <summary>
        /// The MAC address of the device.
        /// </summary>
        [DataMember]
        public string MacAddress { get; }

        /// <summary>
        /// An identification string for the device.
        /// </summary>
        [DataMember]
        public string DiscoveryId { get; }

        /// <summary>
        /// The model of the device.
        /// </summary>
        [DataMember]
        public string Model { get; set; }

        /// <summary>
        /// The manufacturer of the device.
        /// </summary>
        [DataMember]
        public string Manufacturer { get; }

        /// <summary>
        /// True if the device is password protected.
        /// </summary>
        [DataMember]
        public bool? IsPasswordProtected { get; set; }

        /// <summary>
        /// The max length if available the password protected.
        /// </summary>
        [DataMember]
        public int MaxPasswordLength { get; }

        /// <summary>
        /// The device supports https (secure HTTP).
        /// </summary>
        [DataMember]
        public bool IsSupportingHttps { get; }

        /// <summary>
        /// The device supports digest authentication (HTTP 1.1).
        /// </summary>
        [DataMember]
        public bool IsSupportingDigest { get; }

        /// <summary>
        /// Status if there has been any error during discovery or verification of the device.
        /// </summary>
        [DataMember]
        public ErrorStatusDto ErrorStatusDto { get; set; }

        /// <summary>
        /// Hardware address of the device interface, per the constructor documentation. It can be
        /// set after construction.
        /// </summary>
        [DataMember]
        public string InterfaceId { get; set; }
    }
}

using System.Runtime.Serialization;
using WindowsClientApi.DeviceHandling.Devices;
#pragma warning disable 1591

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    [DataContract]
    public class DiscoveredDeviceResultDto
    {
        /// <summary>
        /// Constructor parameter names differ from the property names: dto becomes
        /// DiscoveredDeviceDto and resultType becomes ResultTypeDto.
        /// </summary>
        public DiscoveredDeviceResultDto(NewDeviceDto dto, DiscoveryResultTypeDto resultType, DiscoveryTypeDto discoveryType, bool isAlreadyAdded)
        {
            DiscoveredDeviceDto = dto;
            ResultTypeDto = resultType;
            DiscoveryTypeDto = discoveryType;
            IsAlreadyAdded = isAlreadyAdded;
        }

        [DataMember]
        public NewDeviceDto DiscoveredDeviceDto { get; private set; }

        /// <summary>
        /// IsAlreadyAdded comes from the creator; this type does no lookup of existing devices.
        /// </summary>
        [DataMember]
        public bool IsAlreadyAdded { get; private set; }

        [DataMember]
        public DiscoveryResultTypeDto ResultTypeDto { get; private set; }

        [DataMember]
        public DiscoveryTypeDto DiscoveryTypeDto { get; private set; }

        // What the newer discovery pages read.
        public DiscoveryTypeDto DiscoveryType => DiscoveryTypeDto;

        /// <summary>
        /// Whether this result adds/updates or removes the device in the server's cache.
        /// </summary>
        [DataMember]
        public DiscoveryCacheTypeDto CacheType { get; set; }

        /// <summary>
        /// True while the server is still reading the device (the entry is shown as loading).
        /// </summary>
        [DataMember]
        public bool IsLoading { get; set; }
    }
}

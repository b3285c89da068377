using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// The devices found at one address (a device and, for an encoder or recorder, its channels).
    /// </summary>
    [DataContract]
    public class DiscoveredDeviceResultsDto
    {
        public DiscoveredDeviceResultsDto(IReadOnlyList<DiscoveredDeviceResultDto> discoveredDevices)
        {
            DiscoveredDevices = discoveredDevices;
        }

        [DataMember]
        public IReadOnlyList<DiscoveredDeviceResultDto> DiscoveredDevices { get; private set; }
    }
}

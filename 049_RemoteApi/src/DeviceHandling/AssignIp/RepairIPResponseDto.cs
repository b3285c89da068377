using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>Data transfer object class containing the response back from repair IP</summary>
    [DataContract]
    public class RepairIPResponseDto : Dto
    {
        /// <summary>
        /// A code describing the overall result of the repair IP operation
        /// </summary>
        [DataMember]
        public RepairIPResultCodeDto ResultCodeDto { get; private set; }

        /// <summary>
        /// The mac address of the device that caused this error (if any)
        /// </summary>
        [DataMember]
        public string MacAddress { get; private set; }

        /// <summary>
        /// A new suggested IP address
        /// </summary>
        [DataMember]
        public string NewIpAddress { get; private set; }

        public RepairIPResponseDto(RepairIPResultCodeDto resultCodeDto, string macAddress, string ipAddress)
        {
            // MacAddress and NewIpAddress can be null when the result involves no specific device.
            ResultCodeDto = resultCodeDto;
            MacAddress = macAddress;
            NewIpAddress = ipAddress;
        }
    }
}

using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>
    /// How an operation went on one device.
    /// </summary>
    [DataContract]
    public class OperationResultDto
    {
        public OperationResultDto(IdDto id, DeviceOperationResult operationResult)
        {
            Id = id;
            OperationResult = operationResult;
        }

        [DataMember]
        public IdDto Id { get; private set; }

        [DataMember]
        public DeviceOperationResult OperationResult { get; private set; }
    }
}

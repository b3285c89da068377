using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that triggers a virtual input port of a device.
    /// </summary>
    [DataContract]
    public class VirtualIOActionDto : ActionDto
    {
        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public int? VirtualIOPort { get; set; }

        public VirtualIOActionDto(int? id, int? version, int deviceId, int? virtualIOPort)
            : base(id, version, ActionType.VirtualIO)
        {
            DeviceId = deviceId;
            VirtualIOPort = virtualIOPort;
        }
    }
}

using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class DeviceViewFrameDto : ViewFrameDto
    {
        public DeviceViewFrameDto(Guid serverId, int? id, int? version, string name, IdDto deviceId)
            : base(serverId, id, version, name)
        {
            DeviceId = deviceId;
        }

        [DataMember]
        public IdDto DeviceId { get; set; }
    }
}

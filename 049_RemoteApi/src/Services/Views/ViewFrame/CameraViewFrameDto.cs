using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class CameraViewFrameDto : ViewFrameDto
    {
        public CameraViewFrameDto(Guid serverId, int? id, int? version, string name, IdDto cameraId)
            : base(serverId, id, version, name)
        {
            CameraId = cameraId;
        }

        [DataMember]
        public IdDto CameraId { get; set; }
    }
}

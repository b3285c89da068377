using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The edge storage state of one camera.
    /// </summary>
    [DataContract]
    public class EdgeStorageResultDto
    {
        public EdgeStorageResultDto(Guid serverId, int cameraId, EdgeStorageStatus status)
        {
            ServerId = serverId;
            CameraId = cameraId;
            Status = status;
        }

        [DataMember] public Guid ServerId { get; private set; }
        [DataMember] public int CameraId { get; private set; }
        [DataMember] public EdgeStorageStatus Status { get; private set; }
    }
}

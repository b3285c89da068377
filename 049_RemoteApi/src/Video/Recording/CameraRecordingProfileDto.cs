using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The recording profile of one camera.
    /// </summary>
    [DataContract]
    public class CameraRecordingProfileDto
    {
        public CameraRecordingProfileDto(Guid serverId, int cameraId)
        {
            ServerId = serverId;
            CameraId = cameraId;
        }

        [DataMember] public Guid ServerId { get; private set; }
        [DataMember] public int CameraId { get; private set; }
    }
}

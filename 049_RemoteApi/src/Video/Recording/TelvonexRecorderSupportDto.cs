using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// Whether a camera can record to a Telvonex recorder.
    /// </summary>
    [DataContract]
    public class TelvonexRecorderSupportDto
    {
        public TelvonexRecorderSupportDto(Guid serverId, IdDto cameraId, bool isSupportedByTelvonexRecorder)
        {
            ServerId = serverId;
            CameraId = cameraId;
            IsSupportedByTelvonexRecorder = isSupportedByTelvonexRecorder;
        }

        [DataMember] public Guid ServerId { get; private set; }
        [DataMember] public IdDto CameraId { get; private set; }
        [DataMember] public bool IsSupportedByTelvonexRecorder { get; private set; }
    }
}

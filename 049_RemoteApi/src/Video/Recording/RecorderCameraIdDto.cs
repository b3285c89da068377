namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A camera a recorder records: its id on its server.
    /// </summary>
    [DataContract]
    public class RecorderCameraIdDto
    {
        public RecorderCameraIdDto(int cameraId, Guid serverId)
        {
            CameraId = cameraId;
            ServerId = serverId;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public Guid ServerId { get; private set; }
    }
}

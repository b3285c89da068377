namespace WindowsClientApi.Video.RecordingSnapshot
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// One camera's frame at a point in time, asked for in a batch of cameras that may be on
    /// different servers; each camera has its own overlay choice.
    /// </summary>
    [DataContract]
    public class SnapshotRequestDto
    {
        public SnapshotRequestDto(Guid serverId, int cameraId, SnapshotQualityRequestDto quality, DateTime dateTime, bool useDeltaFrames, bool showOverlays)
        {
            ServerId = serverId;
            CameraId = cameraId;
            Quality = quality;
            DateTime = dateTime;
            UseDeltaFrames = useDeltaFrames;
            ShowOverlays = showOverlays;
        }

        [DataMember]
        public Guid ServerId { get; private set; }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public SnapshotQualityRequestDto Quality { get; private set; }

        [DataMember]
        public DateTime DateTime { get; private set; }

        [DataMember]
        public bool UseDeltaFrames { get; private set; }

        [DataMember]
        public bool ShowOverlays { get; private set; }
    }
}

using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// A change of the average bitrate setting of one media profile of a camera.
    /// </summary>
    [DataContract]
    public class AverageBitrateUpdateDto
    {
        public AverageBitrateUpdateDto(Guid serverId, int cameraId, int mediaProfileId, AverageBitrateDto averageBitrate, RecordingMethodChangeType change)
        {
            ServerId = serverId;
            CameraId = cameraId;
            MediaProfileId = mediaProfileId;
            AverageBitrate = averageBitrate;
            Change = change;
        }

        [DataMember]
        public Guid ServerId { get; set; }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public int MediaProfileId { get; set; }

        /// <summary>The new setting; null: the profile gets no average bitrate.</summary>
        [DataMember]
        public AverageBitrateDto AverageBitrate { get; set; }

        [DataMember]
        public RecordingMethodChangeType Change { get; set; }
    }
}

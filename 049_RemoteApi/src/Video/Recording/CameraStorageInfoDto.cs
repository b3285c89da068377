using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// How much a camera has recorded on its storage, and since when.
    /// </summary>
    [DataContract]
    public class CameraStorageInfoDto
    {
        public CameraStorageInfoDto(Guid serverId, int cameraId, DateTime? oldestRecordingTimestamp, long recordingsSize)
        {
            ServerId = serverId;
            CameraId = cameraId;
            OldestRecordingTimestamp = oldestRecordingTimestamp;
            RecordingsSize = recordingsSize;
        }

        [DataMember] public Guid ServerId { get; private set; }
        [DataMember] public int CameraId { get; private set; }
        [DataMember] public DateTime? OldestRecordingTimestamp { get; private set; }

        /// <summary>
        /// In bytes.
        /// </summary>
        [DataMember] public long RecordingsSize { get; private set; }
    }
}

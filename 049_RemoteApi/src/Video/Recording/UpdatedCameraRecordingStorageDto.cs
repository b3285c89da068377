using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The new recording storage of one camera: where it records to, for how long, and the failover,
    /// fallback and edge storage switches. Version is null for a camera without a stored setting.
    /// </summary>
    [DataContract]
    public class UpdatedCameraRecordingStorageDto
    {
        public UpdatedCameraRecordingStorageDto(int cameraId, int? version, int? storageId, TimeSpan? keepTime, bool isFailoverRecordingEnabled, bool isFallbackRecordingEnabled, bool isDownloadEdgeStorageRecordingEnabled, bool isPlaybackEdgeStorageRecordingEnabled, int? edgeStorageDownloadScheduleId)
        {
            CameraId = cameraId;
            Version = version;
            StorageId = storageId;
            KeepTime = keepTime;
            IsFailoverRecordingEnabled = isFailoverRecordingEnabled;
            IsFallbackRecordingEnabled = isFallbackRecordingEnabled;
            IsDownloadEdgeStorageRecordingEnabled = isDownloadEdgeStorageRecordingEnabled;
            IsPlaybackEdgeStorageRecordingEnabled = isPlaybackEdgeStorageRecordingEnabled;
            EdgeStorageDownloadScheduleId = edgeStorageDownloadScheduleId;
        }

        [DataMember]
        public int CameraId { get; private set; }

        [DataMember]
        public int? Version { get; private set; }

        [DataMember]
        public int? StorageId { get; private set; }

        [DataMember]
        public TimeSpan? KeepTime { get; private set; }

        [DataMember]
        public bool IsFailoverRecordingEnabled { get; private set; }

        [DataMember]
        public bool IsFallbackRecordingEnabled { get; private set; }

        [DataMember]
        public bool IsDownloadEdgeStorageRecordingEnabled { get; private set; }

        [DataMember]
        public bool IsPlaybackEdgeStorageRecordingEnabled { get; private set; }

        [DataMember]
        public int? EdgeStorageDownloadScheduleId { get; private set; }
    }
}

/*
 * Describes storage settings for one camera's recordings, as a database entity with id and
 * version. It refers to the camera twice, once as a MinimalCameraDto and once as a plain CameraId,
 * and nothing here keeps the two in step. Disk, storage and keep-time members are nullable and can
 * be left without a value.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Cameras;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class CameraRecordingStorageDto : DBDto
    {
        [DataMember]
        public int? AddedDiskNumber { get; set; }

        [DataMember]
        public MinimalCameraDto Camera { get; set; }

        [DataMember]
        public int? DiskConfigurationId { get; set; }

        [DataMember]
        public TimeSpan? KeepTime { get; set; }

        [DataMember]
        public bool HasFailoverRecording { get; set; }

        [DataMember]
        public bool IsFailoverRecordingEnabled { get; set; }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public int? StorageId { get; set; }

        [DataMember]
        public bool IsFallbackRecordingEnabled { get; set; }

        [DataMember]
        public bool IsDownloadEdgeStorageRecordingEnabled { get; set; }

        [DataMember]
        public bool IsPlaybackEdgeStorageRecordingEnabled { get; set; }

        [DataMember]
        public int EdgeStorageDownloadScheduleId { get; set; }

        [DataMember]
        public bool IsStorageTelvonexRecorder { get; set; }

        public CameraRecordingStorageDto(int? id, int? version) : base(id, version)
        {
        }

        /// <summary>
        /// Sets only the first six members. CameraId and EdgeStorageDownloadScheduleId stay 0,
        /// StorageId stays null, and the fallback, edge storage and last flag stay false until they
        /// are set afterwards.
        /// </summary>
        public CameraRecordingStorageDto(int? id, int? version, int? addedDiskNumber, MinimalCameraDto camera, int? diskConfigurationId, TimeSpan? keepTime, bool hasFailoverRecording, bool isFailoverRecordingEnabled)
            : base(id, version)
        {
            AddedDiskNumber = addedDiskNumber;
            Camera = camera;
            DiskConfigurationId = diskConfigurationId;
            KeepTime = keepTime;
            HasFailoverRecording = hasFailoverRecording;
            IsFailoverRecordingEnabled = isFailoverRecordingEnabled;
        }

        private CameraRecordingStorageDto()
        {
        }
    }
}

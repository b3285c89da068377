using System;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Storage.Management.Data;

namespace Client.Configuration.Cameras.Record.Data
{
    /// <summary>
    /// Where a camera records to and how: the storage, the keep time and the failover, fallback and
    /// edge storage switches, as read from the server.
    /// </summary>
    public class CameraRecordingStorageModel
    {
        /// <summary>
        /// Stands for a camera whose recording storage could not be read: no storage, nothing enabled.
        /// </summary>
        public static readonly CameraRecordingStorageModel Empty = new CameraRecordingStorageModel();

        public ServerId ServerId { get; set; }

        public int? Version { get; set; }

        public int CameraId { get; set; }

        /// <summary>
        /// Null when the camera's storage is not among the storages read with it.
        /// </summary>
        public StorageModel Storage { get; set; }

        /// <summary>
        /// Null keeps the recordings without a time limit.
        /// </summary>
        public TimeSpan? KeepTime { get; set; }

        public bool HasFailoverRecordingCapability { get; set; }

        public bool IsFailoverRecordingEnabled { get; set; }

        public bool IsFallbackRecordingEnabled { get; set; }

        public bool IsDownloadEdgeStorageRecordingEnabled { get; set; }

        public bool IsPlaybackEdgeStorageRecordingEnabled { get; set; }

        public int EdgeStorageDownloadScheduleId { get; set; }

        public bool IsStorageTelvonexRecorder { get; set; }
    }
}

using System;

namespace Client.Configuration.Cameras.Record.Data
{
    /// <summary>
    /// How much a camera has recorded on its storage, and the storage's limit for recordings.
    /// </summary>
    public class CameraStorageInfoModel
    {
        public int CameraId { get; set; }

        public DateTime? OldestRecordingTimestamp { get; set; }

        public long RecordingsSizeBytes { get; set; }

        public ulong? StorageRecordingsLimitBytes { get; set; }
    }
}

using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// A disk of the server used as recording storage: the recordings go to RecordingDirectory under RootPath, up to
    /// MaxUsePercent of the capacity.
    /// </summary>
    [DataContract]
    public class LocalDiskDto : StorageDto
    {
        public LocalDiskDto(Guid serverId, StorageRecordDto storageRecord, ulong totalCapacity, ulong freeCapacity, DiskStatus diskStatus,
            uint maxUsePercent, string rootPath, string recordingDirectory, ulong recordingsSize, string volumeLabel)
            : base(serverId, storageRecord, totalCapacity, freeCapacity, diskStatus)
        {
            MaxUsePercent = maxUsePercent;
            RootPath = rootPath;
            RecordingDirectory = recordingDirectory;
            RecordingsSize = recordingsSize;
            VolumeLabel = volumeLabel;
        }

        [DataMember]
        public uint MaxUsePercent { get; private set; }

        [DataMember]
        public string RootPath { get; private set; }

        [DataMember]
        public string RecordingDirectory { get; private set; }

        [DataMember]
        public ulong RecordingsSize { get; private set; }

        [DataMember]
        public string VolumeLabel { get; private set; }
    }
}

using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// The disk of a recorder device used as recording storage.
    /// </summary>
    [DataContract]
    public class TelvonexRecorderDto : StorageDto
    {
        public TelvonexRecorderDto(Guid serverId, StorageRecordDto storageRecord, ulong totalCapacity, ulong freeCapacity, DiskStatus diskStatus,
            IdDto deviceId, string diskId, RaidStatus? raidStatus, RaidLevel? raidLevel, string firmwareVersion)
            : base(serverId, storageRecord, totalCapacity, freeCapacity, diskStatus)
        {
            DeviceId = deviceId;
            DiskId = diskId;
            RaidStatus = raidStatus;
            RaidLevel = raidLevel;
            FirmwareVersion = firmwareVersion;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public string DiskId { get; private set; }

        [DataMember]
        public RaidStatus? RaidStatus { get; private set; }

        [DataMember]
        public RaidLevel? RaidLevel { get; private set; }

        [DataMember]
        public string FirmwareVersion { get; private set; }
    }
}

using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.StorageManagement
{
    /// <summary>
    /// A recording storage of a server: <see cref="LocalDiskDto"/>, <see cref="NasDto"/> or
    /// <see cref="TelvonexRecorderDto"/>.
    /// </summary>
    [DataContract]
    [KnownType(typeof(LocalDiskDto))]
    [KnownType(typeof(NasDto))]
    [KnownType(typeof(TelvonexRecorderDto))]
    public abstract class StorageDto : Dto
    {
        protected StorageDto(Guid serverId, StorageRecordDto storageRecord, ulong totalCapacity, ulong freeCapacity, DiskStatus diskStatus)
            : base(serverId)
        {
            StorageRecord = storageRecord;
            TotalCapacity = totalCapacity;
            FreeCapacity = freeCapacity;
            DiskStatus = diskStatus;
        }

        [DataMember]
        public StorageRecordDto StorageRecord { get; private set; }

        [DataMember]
        public ulong TotalCapacity { get; private set; }

        [DataMember]
        public ulong FreeCapacity { get; private set; }

        [DataMember]
        public DiskStatus DiskStatus { get; private set; }
    }
}

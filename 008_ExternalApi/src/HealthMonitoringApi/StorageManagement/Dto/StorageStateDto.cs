/*
 * Capacity state of one storage: total, free and recordings sizes plus a disk status. All three
 * sizes are ulong, so none can be negative, and they are stored without being related to each
 * other.
 */
namespace ExternalApi.HealthMonitoringApi.StorageManagement.Dto
{
    public class StorageStateDto
    {
        public StorageStateDto(int storageId, ulong totalCapacity, ulong freeCapacity, DiskStatusDto diskStatus, ulong recordingsSize)
        {
            StorageId = storageId;
            TotalCapacity = totalCapacity;
            FreeCapacity = freeCapacity;
            DiskStatus = diskStatus;
            RecordingsSize = recordingsSize;
        }

        public int StorageId { get; }
        public ulong TotalCapacity { get; }
        public ulong FreeCapacity { get; }
        public DiskStatusDto DiskStatus { get; }
        public ulong RecordingsSize { get; }
    }
}

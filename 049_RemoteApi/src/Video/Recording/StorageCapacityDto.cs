using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The capacity of one recording storage (bytes) and the share of it recordings may use.
    /// </summary>
    [DataContract]
    public class StorageCapacityDto
    {
        [DataMember] public int? StorageId { get; set; }
        [DataMember] public string StorageName { get; set; }
        [DataMember] public ulong TotalCapacity { get; set; }
        [DataMember] public uint MaxUsePercent { get; set; }
        [DataMember] public bool IsTelvonexRecorder { get; set; }
        [DataMember] public string RecorderFirmwareVersion { get; set; }
    }
}

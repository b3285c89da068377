using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The state of a camera's edge storage (its SD card or NAS).
    /// </summary>
    [DataContract]
    public enum EdgeStorageStatus
    {
        [EnumMember] Unknown,
        [EnumMember] Ok,
        [EnumMember] StorageFull,
        [EnumMember] LockedByAnotherProcess,
        [EnumMember] Unresponsive,
        [EnumMember] Disconnected,
        [EnumMember] NotFound,
        [EnumMember] NoContactWithCamera,
        [EnumMember] UnknownFailure
    }
}

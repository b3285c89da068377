using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum RecordingDiskStatus
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Ok = 0,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Unavailable = 1,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoPermissions = 1 << 1,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] InsufficientCapacity = 3,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] InsufficientFreeSpace = 4,

    // Values the newer client pages use.
    [EnumMember] AccessDenied,
    [EnumMember] Available,
    [EnumMember] Insufficient,
    [EnumMember] InsufficientSpaceAvailable,
    [EnumMember] InvalidDrive,
    [EnumMember] MinimumFreeBelow,
    [EnumMember] MinimumTotalBelow,
    [EnumMember] Missing,
    [EnumMember] NotConnected,
    [EnumMember] Offline,
    [EnumMember] OfflineRetrying,
    [EnumMember] RemotelyMissing
  
}
}

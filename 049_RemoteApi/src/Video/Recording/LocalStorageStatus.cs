using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum LocalStorageStatus
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Ok,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StorageFull,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StorageLocked,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StorageConnectedButUnavailable,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StorageDisconnected,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StorageFailed,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StorageNotSupported,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoContact
  }
}

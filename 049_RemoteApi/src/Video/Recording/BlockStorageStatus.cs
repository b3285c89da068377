/*
 * Block storage states sent as a data contract, numbered 0 to 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum BlockStorageStatus
  {
    [EnumMember]
    Available = 0,

    [EnumMember]
    NotRecorded = 1,

    [EnumMember]
    Removed = 1 << 1,

    /// <summary>
    /// 3 equals NotRecorded | Removed.
    /// </summary>
    [EnumMember]
    Missing = 3
  }
}

using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum SearchStoppedStatus
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Completed,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Canceled,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] ResultLimitReached
  }
}

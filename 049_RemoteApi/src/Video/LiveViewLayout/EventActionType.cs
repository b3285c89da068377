using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum EventActionType
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] ViewAddedToViewGroup,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] ViewRefAddedToViewGroup,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] ViewRemovedFromView,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] ViewModified,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] ViewsInvalidated
  }
}

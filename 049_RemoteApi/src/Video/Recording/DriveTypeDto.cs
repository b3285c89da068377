using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum DriveTypeDto
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Unknown,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoRootDirectory,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Removable,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Fixed,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Network,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] CDRom,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Ram
  }
}

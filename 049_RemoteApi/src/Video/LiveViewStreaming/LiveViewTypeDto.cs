using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewStreaming
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum LiveViewTypeDto
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Default,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Override2To6Split,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Override7To10Split,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Override11To16Split,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Override17To25Split,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] External,
  }
}

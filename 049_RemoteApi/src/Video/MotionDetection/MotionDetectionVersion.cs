using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum MotionDetectionVersion
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Unknown,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Vmd1,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Vmd2
  }
}

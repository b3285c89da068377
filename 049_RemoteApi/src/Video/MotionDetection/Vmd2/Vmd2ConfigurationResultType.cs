using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection.Vmd2
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum Vmd2ConfigurationResultType
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Unknown = 0,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] BadRequest = 1,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoSuchApplication = 2,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Internal = 3,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoContact = 4,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] InvalidCredential = 5,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] VapixProtocolException = 6,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoCamera = 7
  }
}

using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum ScheduledExportConfigurationResult
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Success,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] InvalidPath,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] UnauthorizedAccess,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] NoRecordingCapability,
    // The names the scheduled export page gives the same results.
    PathNotValid = InvalidPath,
    PathUnauthorizedAccess = UnauthorizedAccess,
  }
}

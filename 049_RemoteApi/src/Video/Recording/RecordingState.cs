using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum RecordingState
  {
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Stopped,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StartPending,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] Started,
    /// <remarks>For internal use only.</remarks>
    [EnumMember] StopPending,

    // Values the newer client pages use.
    [EnumMember] Closed,
    [EnumMember] Enabled,
    [EnumMember] Offline,
    [EnumMember] Open,
    [EnumMember] Opening,

    // The older manual recorder's names (not in the contract).
    Setup = StartPending,
    Recording = Started,
    // The camera views' and map items' names for a recording under way.
    InProgress = Started,
    OngoingRecording = Started,
    Teardown = StopPending,
    NotStarted = Stopped,
    PartlyStopped = 9,
    Marking = 10
  
}
}

/*
 * Manual recorder states, sent in a data contract and serialized by member name.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum ManualRecorderState
  {
    [EnumMember]
    Stopped,

    [EnumMember]
    StartPending,

    [EnumMember]
    Started,
  }
}

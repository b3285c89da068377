using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Ptz
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum Direction
  {
    /// <summary>
    /// Pan and tilt directions passed to IPtzFacade.MoveAsync.
    /// </summary>
    [EnumMember]
    Left,

    [EnumMember]
    Right,

    [EnumMember]
    Up,

    [EnumMember]
    Down
  }
}

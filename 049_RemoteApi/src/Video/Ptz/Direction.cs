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
    Down,

    // The stepped zoom, focus and iris moves the PTZ panels send with the mouse wheel.
    [EnumMember]
    ZoomIn,

    [EnumMember]
    ZoomOut,

    [EnumMember]
    FocusFar,

    [EnumMember]
    FocusNear,

    [EnumMember]
    FocusIn,

    [EnumMember]
    FocusOut,

    [EnumMember]
    IrisOpen,

    [EnumMember]
    IrisClose
  }
}

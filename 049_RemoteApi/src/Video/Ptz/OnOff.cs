using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Ptz
{
  /// <remarks>For internal use only.</remarks>
  [DataContract]
  public enum OnOff
  {
    /// <summary>
    /// Passed to IPtzFacade.AutofocusAsync to switch autofocus on or off.
    /// </summary>
    [EnumMember]
    On,

    [EnumMember]
    Off
  }
}

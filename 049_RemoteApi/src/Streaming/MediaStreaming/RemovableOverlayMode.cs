using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Where a camera's removable overlays (text and images burnt in by the camera) are left out:
    /// not at all (Off), or in live view only or in live view and recordings.
    /// </summary>
    [DataContract]
    public enum RemovableOverlayMode
    {
        [EnumMember] Off,
        [EnumMember] On,
        [EnumMember] LiveOnly,
        [EnumMember] LiveAndRecorded
    }
}

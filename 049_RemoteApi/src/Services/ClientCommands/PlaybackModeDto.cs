using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ClientCommands
{
    /// <summary>
    /// The playback mode a client command asks for: live view, or recordings paused or playing.
    /// </summary>
    [DataContract]
    public enum PlaybackModeDto
    {
        [EnumMember]
        Live = 0,

        [EnumMember]
        Pause = 1,

        [EnumMember]
        Play = 2
    }
}

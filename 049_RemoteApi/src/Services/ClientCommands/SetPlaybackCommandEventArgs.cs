using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ClientCommands
{
    /// <summary>
    /// Server event (a client command): switch the command tab to live view, or pause or play its recordings.
    /// </summary>
    [DataContract]
    public class SetPlaybackCommandEventArgs : ServerEventArgs
    {
        [DataMember]
        public PlaybackModeDto Mode { get; set; }
    }
}

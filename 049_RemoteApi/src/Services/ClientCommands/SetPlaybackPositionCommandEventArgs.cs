using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ClientCommands
{
    /// <summary>
    /// Server event (a client command): move the command tab's playback to this time (UTC).
    /// </summary>
    [DataContract]
    public class SetPlaybackPositionCommandEventArgs : ServerEventArgs
    {
        [DataMember]
        public DateTime Position { get; set; }
    }
}

using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ClientCommands
{
    /// <summary>
    /// Server event (a client command): the playback rate of the command tab (1 is normal speed).
    /// </summary>
    [DataContract]
    public class SetPlaybackSpeedCommandEventArgs : ServerEventArgs
    {
        [DataMember]
        public double Speed { get; set; }
    }
}

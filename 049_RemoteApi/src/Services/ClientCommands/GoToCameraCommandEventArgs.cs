using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ClientCommands
{
    /// <summary>
    /// Server event (a client command from an outside system): show these cameras of the server.
    /// </summary>
    [DataContract]
    public class GoToCameraCommandEventArgs : ServerEventArgs
    {
        [DataMember]
        public IReadOnlyList<int> CameraIds { get; set; }
    }
}

#region Import Directives
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Used for communication between different AcmPlus-Servers. Guid identified via Dto Guid created at installation.
    /// </summary>
    [DataContract]    
    public class ClientEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike ServerEventArgs, the server id is supplied by the caller rather than read from
        /// Dto.ServerGuid.
        /// </summary>
        public ClientEventArgs(Guid serverId)
        {
            ServerId = serverId;
        }

        /// <summary>
        /// The guid of the server is originating from.
        /// </summary>
        public Guid ServerId { get; private set; }
    }
}

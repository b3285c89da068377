#region Import Directives
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Used for communication between different AcmPlus-Servers. Guid identified via Dto Guid created at
    /// installation.
    /// </summary>
    [DataContract]
    public class ServerEventArgs : EventArgs
    {
        /// <summary>
        /// The guid of the server is originating from.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public Guid ServerId { get; private set; }

        /// <summary>
        /// Initalizes the ServerEventArgs with the static server guid
        /// </summary>        
        public ServerEventArgs()
        {
            // Reads the static Dto.ServerGuid at construction, which is Guid.Empty if not yet set.
            // XmlIgnore keeps ServerId out of XmlSerializer output, while the data contract
            // serializer still writes it.
            ServerId = Dto.ServerGuid;
        }

        /// <summary>
        /// For event args the client builds itself for an event of the given server.
        /// </summary>
        protected ServerEventArgs(Guid serverId)
        {
            ServerId = serverId;
        }
    }
}

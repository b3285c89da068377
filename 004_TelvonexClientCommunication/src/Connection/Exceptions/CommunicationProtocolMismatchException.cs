/*
 * Session setup failure for a client and server whose versions do not match. It keeps both sides'
 * file and protocol versions plus the port and server address, so a handler can report them or
 * tell whether remoting tcp was used.
 */
using System;
using Telvonex.Remoting.Common;
using CA.Core.Text;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class CommunicationProtocolMismatchException : SessionInitializationException
    {
        /// <summary>
        /// The message lists the server versions before the client ones; with server file 2.0,
        /// server protocol 5, client file 1.9 and client protocol 4 it reads Server '2.0' (5),
        /// Client '1.9' (4).
        /// </summary>
        public CommunicationProtocolMismatchException(
            Version serverFileVersion,
            Version serverProtocolVersion,
            Version clientFileVersion,
            Version clientProtocolVersion,
            int httpPort,
            RemoteUri serverUri)
            : base(Format.Text("Application version missmatch. Server '{0}' ({1}), Client '{2}' ({3}).", serverFileVersion, serverProtocolVersion, clientFileVersion, clientProtocolVersion))
        {
            ServerProtocolVersion = serverProtocolVersion;
            ServerFileVersion = serverFileVersion;
            ClientProtocolVersion = clientProtocolVersion;
            ClientFileVersion = clientFileVersion;
            HttpPort = httpPort;
            ServerUri = serverUri;
        }

        public Version ServerFileVersion { get; }

        public Version ServerProtocolVersion { get; }

        public Version ClientFileVersion { get; }

        public Version ClientProtocolVersion { get; }

        public int HttpPort { get; }

        /// <summary>
        /// When this is null, UsingTcp reports false.
        /// </summary>
        public RemoteUri ServerUri { get; }

        /// <summary>
        /// True when the server was reached over remoting tcp ("net.tcp" uri) rather than http.
        /// </summary>
        public bool UsingTcp => ServerUri != null && ServerUri.Scheme == "net.tcp";
    }
}

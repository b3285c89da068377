/*
 * Holds the server's and the client's file and protocol versions for callers that catch a failed
 * session start caused by mismatched protocol versions.
 */
using System;
using CA.Core.Text;

namespace Telvonex.ClientCommunication.Connection.Exceptions
{
    public class ProtocolVersionException : SessionInitializationException
    {
        /// <summary>
        /// The message shows only the two protocol versions, server first; the file versions live
        /// only in the properties, and no inner exception is passed on.
        /// </summary>
        public ProtocolVersionException(Version serverFileVersion, Version serverProtocolVersion,
            Version clientFileVersion, Version clientProtocolVersion)
            : base(Format.Text("Protocol version mismatch. Server ({0}), Client ({1}).", serverProtocolVersion,
                clientProtocolVersion), null)
        {
            ServerProtocolVersion = serverProtocolVersion;
            ServerFileVersion = serverFileVersion;
            ClientProtocolVersion = clientProtocolVersion;
            ClientFileVersion = clientFileVersion;
        }

        public Version ServerFileVersion { get; private set; }
        public Version ServerProtocolVersion { get; private set; }
        public Version ClientFileVersion { get; private set; }
        public Version ClientProtocolVersion { get; private set; }
    }
}

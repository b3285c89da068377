using System;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// A server connection moved from <see cref="PreviousState"/> to <see cref="NewConnectionState"/>.
    /// </summary>
    public class ServerConnectionStateChangedEventArgs : EventArgs
    {
        public ServerConnectionStateChangedEventArgs(
            ServerId serverId,
            ServerConnectionState previousState,
            ServerConnectionState newConnectionState,
            CommunicationType communicationType,
            Version serverFileVersion,
            Version serverProtocolVersion)
        {
            ServerId = serverId;
            PreviousState = previousState;
            NewConnectionState = newConnectionState;
            CommunicationType = communicationType;
            ServerFileVersion = serverFileVersion;
            ServerProtocolVersion = serverProtocolVersion;
        }

        public ServerId ServerId { get; }

        public ServerConnectionState PreviousState { get; }

        /// <summary>The state before the change (the name most listeners use).</summary>
        public ServerConnectionState PreviousConnectionState => PreviousState;

        public ServerConnectionState NewConnectionState { get; }

        /// <summary>
        /// The state the connection is in now (the new state).
        /// </summary>
        public ServerConnectionState CurrentState => NewConnectionState;

        public CommunicationType CommunicationType { get; }

        /// <summary>
        /// The server's file version when the change was caused by a version mismatch, else null.
        /// </summary>
        public Version ServerFileVersion { get; }

        public Version ServerProtocolVersion { get; }

        public override string ToString() => $"{ServerId}: {PreviousState} -> {NewConnectionState} ({CommunicationType})";
    }
}

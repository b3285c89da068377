/*
 * Immutable description of the server a switch aims at: its protocol and application versions, the
 * address used to download an installer, and a flag forwarded to that download.
 */
using Telvonex.Remoting.Client;
using System;
using Telvonex.Remoting.Common;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public class ClientSwitchTarget
    {
        public ClientSwitchTarget(Version? protocolVersion, Version? applicationVersion, RemoteUri? uri, bool useOldClientSwitch)
        {
            ProtocolVersion = protocolVersion;
            ApplicationVersion = applicationVersion;
            ServerUri = uri;
            UseOldClientSwitch = useOldClientSwitch;
        }

        /// <summary>
        /// ClientSwitcher asserts that this is non-null, while the other members may be null.
        /// </summary>
        public Version? ProtocolVersion { get; }
        public Version? ApplicationVersion { get; }
        public RemoteUri? ServerUri { get; }
        public bool UseOldClientSwitch { get; }
    }
}

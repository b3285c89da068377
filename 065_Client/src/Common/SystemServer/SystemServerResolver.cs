/*
 * Resolves a method call to the one remote system server connection, but only while the
 * system-server development feature is on. Resolve returns a single call aimed at that server when
 * its connection is connected or reconnecting, and the shared empty array in every other case.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;

namespace Client.Common.SystemServer
{
    internal class SystemServerResolver : IResolver
    {
        /// <summary>
        /// Shared zero-length result, so each "no target" answer reuses one array instead of
        /// allocating.
        /// </summary>
        private static readonly RemoteCall[] NoRemoteCalls = new RemoteCall[0];

        private readonly IRemoteServerConnectionService serverConnectionService;
        private readonly IDevelopmentFeatures developmentFeatures;

        public SystemServerResolver(
            IRemoteServerConnectionService serverConnectionService, IDevelopmentFeatures developmentFeatures)
        {
            this.serverConnectionService = serverConnectionService;
            this.developmentFeatures = developmentFeatures;
        }

        public IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall)
        {
            // With the feature off, no server is even looked up.
            if (!this.developmentFeatures.SystemServer) return NoRemoteCalls;

            var systemServer = this.serverConnectionService.GetAllRemoteServerConnections().SingleOrDefault();
            // Reconnecting counts as usable, so calls still target the server during a reconnect.
            if (systemServer != null
                && (systemServer.ConnectionState == ServerConnectionState.Connected ||
                    systemServer.ConnectionState == ServerConnectionState.Reconnecting))
            {
                // The server id is turned into a string Id to form the remote address of the call.
                var remoteUri = new RemoteUri(new Id(systemServer.ServerId.ToString()));
                var remoteCall = new RemoteCall(methodCall, remoteUri);
                Log.Debug("Resolve to System server {0}", remoteUri);
                return new[] { remoteCall };
            }

            return NoRemoteCalls;
        }
    }
}

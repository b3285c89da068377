using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using WindowsClientApi.Common.ServerManagement;

namespace Telvonex.ClientCommunication.Servers.Private
{
    /// <summary>
    /// Sends a facade call that names its server by a <see cref="ServerIdDto"/> argument to that
    /// server's current connection.
    /// </summary>
    internal class ServerIdResolver : IResolver, IServerIdRoutable
    {
        private static readonly RemoteCall[] NoRemoteCalls = new RemoteCall[0];

        private readonly Func<IRemoteServerConnectionService> remoteServerConnectionService;

        public ServerIdResolver(Func<IRemoteServerConnectionService> remoteServerConnectionService)
        {
            this.remoteServerConnectionService = remoteServerConnectionService;
        }

        public IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall)
        {
            var serverIdDto = methodCall.Arguments.OfType<ServerIdDto>().FirstOrDefault();
            if (serverIdDto == null)
            {
                return NoRemoteCalls;
            }

            var remoteUri = GetRemoteUri((ServerId)serverIdDto.ServerId);
            return remoteUri == null ? NoRemoteCalls : new[] { new RemoteCall(methodCall, remoteUri) };
        }

        public RemoteUri GetRemoteUri(ServerId serverId)
        {
            return remoteServerConnectionService().TryGetRemoteServerConnection(serverId)?.RemoteUri;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using WindowsClientApi.Common;

namespace Telvonex.ClientCommunication.Servers.Private
{
    /// <summary>
    /// Sends a facade call to the current connection of the server that the ServerId of its first
    /// <see cref="Dto"/> argument names (a ServerIdDto, IdDto or any other Dto, or the first Dto of a list argument).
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
            var dto = methodCall.Arguments.Select(a => a as Dto ?? (a as IEnumerable)?.OfType<Dto>().FirstOrDefault()).FirstOrDefault(d => d != null);
            if (dto == null)
            {
                return NoRemoteCalls;
            }

            var remoteUri = GetRemoteUri((ServerId)dto.ServerId);
            return remoteUri == null ? NoRemoteCalls : new[] { new RemoteCall(methodCall, remoteUri) };
        }

        public RemoteUri GetRemoteUri(ServerId serverId)
        {
            return remoteServerConnectionService().TryGetRemoteServerConnection(serverId)?.RemoteUri;
        }
    }
}

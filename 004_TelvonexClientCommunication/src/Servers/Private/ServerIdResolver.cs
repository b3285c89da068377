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
    /// <see cref="Dto"/> argument names (a ServerIdDto, IdDto or any other Dto, or the first Dto of a list argument),
    /// or of an argument that names its server without being a Dto (CameraIdDto, SingleDeviceDiscoveryRequestDto, ...).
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
            var serverId = methodCall.Arguments.Select(a => ServerIdOf(a) ?? ServerIdOf((a as IEnumerable)?.OfType<object>().FirstOrDefault())).FirstOrDefault(id => id != null);
            if (serverId == null)
            {
                return NoRemoteCalls;
            }

            var remoteUri = GetRemoteUri((ServerId)serverId.Value);
            return remoteUri == null ? NoRemoteCalls : new[] { new RemoteCall(methodCall, remoteUri) };
        }

        /// <summary>
        /// The ServerId of a Dto, or of another argument's ServerId property (a Guid or a ServerIdDto); null when it names none.
        /// </summary>
        private static Guid? ServerIdOf(object argument)
        {
            var serverId = argument is Dto dto ? dto.ServerId : argument?.GetType().GetProperty("ServerId")?.GetValue(argument);
            return serverId as Guid? ?? (serverId as Dto)?.ServerId;
        }

        public RemoteUri GetRemoteUri(ServerId serverId)
        {
            return remoteServerConnectionService().TryGetRemoteServerConnection(serverId)?.RemoteUri;
        }
    }
}

/*
 * Parameter bundle for server commands: an owning view model and a delegate for the server list.
 * Both are required to be non-null. The list is read only when the delegate is invoked, not when
 * the bundle is built.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Servers.Private
{
    internal class ServerCommandParameters
    {
        public ServerCommandParameters(
            IViewModelBase owner,
            Func<IEnumerable<ServerViewModel>> servers)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(servers);

            Owner = owner;
            Servers = servers;
        }

        public IViewModelBase Owner { get; }

        public Func<IEnumerable<ServerViewModel>> Servers { get; }
    }
}

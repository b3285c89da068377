/*
 * Builds the connection description text from the server cache and signals listeners when it may
 * have changed. The constructor forwards the cache's status-change, add and remove events to
 * ConnectionStatusChanged. Listeners then call GetConnectionStatusDescription to rebuild the text
 * from the current server list.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.SystemServer;
using CA.Core.Properties;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Client.Application.StatusBar.Private.SystemServer
{
    using ResourcesExtension = CA.Core.Properties.ResourcesExtension;
    [SingleInstance]
    internal class ConnectionDescriptionService : IConnectionDescriptionService, ApplicationWindow.IConnectionDescriptionService
    {
        private readonly IServerCacheInternal serverCache;

        public ConnectionDescriptionService(IServerCacheInternal serverCache)
        {
            this.serverCache = serverCache;
            serverCache.ServerStatusesChangedInternal += HandleServersChanged;
            serverCache.ServersAddedInternal += HandleServersChanged;
            serverCache.ServersRemovedInternal += HandleServersChanged;
        }

        public event EventHandler ConnectionStatusChanged;

        public string GetConnectionStatusDescription()
        {
            // With no servers the description is empty, and the Single lookup below is never
            // reached.
            if (!serverCache.Servers.Any())
            {
                return string.Empty;
            }
            var item = new StringBuilder();
            var servers = serverCache.Servers;
            // This counts every server that is not Connected, including the system server itself.
            // For example, if the system server is reconnecting and one other server is down, the
            // count is 2.
            var numberOfReconnectingServers = servers.Count(s => s.ServerStatusDto != ServerStatusDto.Connected);
            // Single throws unless exactly one server carries the system-server role.
            var systemServer = servers.Single(s => s.ServerRoles.Contains(ServerRoleDto.SystemServer));

            if (systemServer.ServerStatusDto == ServerStatusDto.Connected)
            {
                item.Append(ResourcesExtension.FormatUI(Resources.ConnectionState_Single_Connected, systemServer.Name));
            }
            else
            {
                item.Append(ResourcesExtension.FormatUI(Resources.ConnectionState_Single_Reconnecting, systemServer.Name));
            }

            // The separator and count suffix are appended only when at least one server is not
            // connected. Otherwise the text is the system-server part alone.
            if (numberOfReconnectingServers > 0)
            {
                item.Append(Resources.ConnectionState_Separator);
                item.AppendFormat(CultureInfo.CurrentCulture, Resources.ConnectionState_Multi_Reconnecting, numberOfReconnectingServers);
            }

            return item.ToString();
        }

        protected virtual void HandleServersChanged(object sender, EventArgs e)
        {
            RaiseEvent(ConnectionStatusChanged, EventArgs.Empty);
        }

        private void RaiseEvent(EventHandler eventHandler, EventArgs eventArgs)
        {
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }
    }
}

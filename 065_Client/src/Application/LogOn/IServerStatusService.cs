namespace Client.Application.LogOn
{
    using System;
    using System.Collections.Generic;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.UIDispatcher;
    using Client.Application.LogOn.Private.Status.Events;
    using Client.Application.LogOn.Services;
    using Client.Configuration.Application.ServerLists;
    using Client.Configuration.Application.Settings.Servers;
    using Client.Properties;
    using System.Linq;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using CA.Core.FileSystem;
    using System.Globalization;
    using Telvonex.Core.Text;

    /// <summary>
    /// What callers use of <see cref="ServerStatusService"/>.
    /// </summary>
    public interface IServerStatusService
    {
        event EventHandler<ServerStatusChangedEventArgs> ServerStatusChanged;

        event EventHandler<ServerStatusRemovedEventArgs> ServerStatusRemoved;

        IDictionary<ServerAddressAndPort, ServerStatus> GetAllServerStatuses();

        bool TryGetServerStatus(ServerId serverId, out ServerStatus serverStatus);

        void ReportLogOnStarted(ServerData serverData);

        void ReportLogOnFinished(LogOnResult logOnResult);

        void ReportLogOnCanceled();

        void ReportAllServersDisconnected();

        void ReportServerDisconnected(ServerData serverData);

        void UpdateFromRecentConnectionsList(ServerList serverList);
    }
}

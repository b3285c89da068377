/*
 * Listens on a UDP port for server status events and re-raises them as typed .NET events.
 * StartReceiving binds the configured port and, only if that succeeds, starts an endless receive
 * loop whose task is handed to FailOnFaulted. Each received event is matched by its runtime type
 * to one of three factories. A factory may decline, and then no event is raised. Handlers are
 * invoked inside the loop, one message at a time, so the next receive starts only after every
 * handler for the current message returns.
 */
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.Udp;
using System;
using System.Threading.Tasks;
using WindowsClientApi.Admin;

namespace Admin.Components.StatusReceiving.Private
{
    internal class ServerStatusEventReceiverService : IServerStatusEventReceiverService
    {
        /// <summary>
        /// Supplies the UdpPort that TryBindUpdPort binds and logs on failure.
        /// </summary>
        private readonly IServerStatusEventConfig serverStatusEventConfig;
        private readonly IUdpReceiver udpReceiver;
        private readonly UpgradeStatusEventArgsFactory upgradeStatusEventArgsFactory;
        private readonly IncomingPortsBlockedEventArgsFactory incomingPortsBlockedEventArgsFactory;
        private readonly InstalledPluginFaultedStateEventArgsFactory installedPluginFaultedStateEventArgsFactory;

        public ServerStatusEventReceiverService(IServerStatusEventConfig serverStatusEventConfig, IUdpReceiver udpReceiver,
            UpgradeStatusEventArgsFactory upgradeStatusEventArgsFactory,
            IncomingPortsBlockedEventArgsFactory incomingPortsBlockedEventArgsFactory,
            InstalledPluginFaultedStateEventArgsFactory installedPluginFaultedStateEventArgsFactory)
        {
            this.serverStatusEventConfig = serverStatusEventConfig;
            this.udpReceiver = udpReceiver;
            this.upgradeStatusEventArgsFactory = upgradeStatusEventArgsFactory;
            this.incomingPortsBlockedEventArgsFactory = incomingPortsBlockedEventArgsFactory;
            this.installedPluginFaultedStateEventArgsFactory = installedPluginFaultedStateEventArgsFactory;
        }

        public event EventHandler<UpgradeStatusEventArgs> UpgradeStatusChanged;

        public event EventHandler<IncomingPortsBlockedEventArgs> IncomingPortsBlocked;

        public event EventHandler<InstalledPluginFaultedStateEventArgs> InstalledPluginFaultedStateOccured;

        /// <summary>
        /// Returns at once because the loop runs in the background. A bind failure is only logged,
        /// so the caller gets no exception and the service stays silent.
        /// </summary>
        public void StartReceiving()
        {
            if (TryBindUpdPort())
            {
                StartReceivingEventsAsync().FailOnFaulted();
            }
        }

        /// <summary>
        /// Any non-fatal exception from BindPort is logged with the port number and turned into
        /// false. Fatal exceptions still propagate.
        /// </summary>
        private bool TryBindUpdPort()
        {
            try
            {
                udpReceiver.BindPort(serverStatusEventConfig.UdpPort);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to initialize UdpReceiver at port " + serverStatusEventConfig.UdpPort, e);
                return false;
            }
        }

        /// <summary>
        /// Keeps receiving; when the receiver returns null, a warning is logged and the message is
        /// skipped.
        /// </summary>
        private async Task StartReceivingEventsAsync()
        {
            ServerStatusEvent lastStatusEvent;

            // The loop has no exit condition; it ends only if ReceiveAsync or a handler throws,
            // which faults the returned task.
            do
            {
                lastStatusEvent = await udpReceiver.ReceiveAsync<ServerStatusEvent>();
                if (lastStatusEvent != null)
                {
                    Log.Debug("Received server status event with time {0}", lastStatusEvent.TimestampUtc);
                    HandleStatusEvent(lastStatusEvent);
                }
                else
                {
                    Log.Warn("Unknown message received, ignore");
                }
            }
            while (true);
        }

        /// <summary>
        /// Types are tested in this order. A non-null event of any other type matches no branch and
        /// is dropped without a log line.
        /// </summary>
        private void HandleStatusEvent(ServerStatusEvent lastStatusEvent)
        {
            if (lastStatusEvent is DatabaseUpgradeStatusEvent databaseUpgradeStatusEvent)
            {
                // The upgrade factory also rejects events whose timestamp is not newer than the
                // last one it accepted, so repeated or older datagrams raise nothing.
                if (upgradeStatusEventArgsFactory.TryCreateEventArgs(databaseUpgradeStatusEvent, out var databaseUpgradeEventArgs))
                {
                    UpgradeStatusChanged?.Invoke(this, databaseUpgradeEventArgs);
                }
            }
            else if (lastStatusEvent is IncomingPortsBlockedStatusEvent incomingPortsBlockedStatusEvent)
            {
                if (incomingPortsBlockedEventArgsFactory.TryCreateEventArgs(incomingPortsBlockedStatusEvent, out var incomingPortsBlockedEventArgs))
                {
                    IncomingPortsBlocked?.Invoke(this, incomingPortsBlockedEventArgs);
                }
            }
            else if (lastStatusEvent is InstalledPluginFaultedStateEvent installedPluginFaultedStateEvent)
            {
                if (installedPluginFaultedStateEventArgsFactory.TryCreateEventArgs(installedPluginFaultedStateEvent, out var installedPluginFaultedStateEventArgs))
                {
                    InstalledPluginFaultedStateOccured?.Invoke(this, installedPluginFaultedStateEventArgs);
                }
            }
            else if (lastStatusEvent == null)
            {
                Log.Warn("Unknown message received, ignore");
            }
        }
    }
}

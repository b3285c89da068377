/*
 * Listens on a configured UDP port for server status messages and republishes them as three
 * events. StartReceiving binds the port and, only if that succeeds, starts an endless receive loop
 * that is never awaited. The loop dispatches each message by its runtime type. Database upgrade
 * batches go through UpgradeStatusEventArgsFactory, which drops stale batches and raises one event
 * per upgrade mode. Blocked-port messages go through their own factory, and certificate validation
 * messages become event arguments directly. Handlers run on the loop itself, so subscribers also
 * run there and delay the next message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.ApplicationSettings;
using CA.Core.Extensions;
using CA.Core.ServiceControlCommunication;
using CA.Core.ServiceControlCommunication.Messages;

#nullable enable
namespace ServiceControl.Components.StatusReceiving.Private
{
    internal class ServerStatusEventReceiverService : IServerStatusEventReceiverService
    {
        private readonly IServerStatusEventConfig serverStatusEventConfig;
        private readonly IServiceControlMessageReceiver serviceControlMessageReceiver;
        private readonly UpgradeStatusEventArgsFactory upgradeStatusEventArgsFactory;
        private readonly IncomingPortsBlockedEventArgsFactory incomingPortsBlockedEventArgsFactory;

        public ServerStatusEventReceiverService(
            IServerStatusEventConfig serverStatusEventConfig,
            IServiceControlMessageReceiver serviceControlMessageReceiver,
            UpgradeStatusEventArgsFactory upgradeStatusEventArgsFactory,
            IncomingPortsBlockedEventArgsFactory incomingPortsBlockedEventArgsFactory
        )
        {
            this.serverStatusEventConfig = serverStatusEventConfig;
            this.serviceControlMessageReceiver = serviceControlMessageReceiver;
            this.upgradeStatusEventArgsFactory = upgradeStatusEventArgsFactory;
            this.incomingPortsBlockedEventArgsFactory = incomingPortsBlockedEventArgsFactory;
        }

        public event EventHandler<UpgradeStatusEventArgs>? UpgradeStatusChanged;
        public event EventHandler<IncomingPortsBlockedEventArgs>? IncomingPortsBlocked;
        public event EventHandler<ServerCertificateValidationEventArgs>? ServerCertificateValidation;

        public void StartReceiving()
        {
            // A failed bind is logged and receiving is never started. There is no retry.
            if (!TryBindUpdPort())
            {
                return;
            }

            // The loop task is discarded rather than awaited, and any fault it raises is left to
            // CrashOnFaulted.
            _ = StartReceivingEventsAsync().CrashOnFaulted();
        }

        private bool TryBindUpdPort()
        {
            try
            {
                this.serviceControlMessageReceiver.BindPort(this.serverStatusEventConfig.UdpPort);
                return true;
            } 
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to initialize UdpReceiver at port {this.serverStatusEventConfig.UdpPort}", ex);
                return false;
            }
        }

        /// <summary>
        /// Each pass starts the next receive before handling the message from the previous pass, so
        /// reading the next datagram overlaps with running the handlers.
        /// </summary>
        private async Task StartReceivingEventsAsync()
        {
            ServerStatusEvent? receivedMessage = null;
            var isFirstIteration = true;

            while (true)
            {
                var task = this.serviceControlMessageReceiver.ReceiveAsync();

                // On the first pass there is no earlier message yet. From the second pass on, the
                // message awaited last time is handled here while the new receive is pending.
                if (receivedMessage != null)
                {
                    Log.Debug($"Received server status event with time {receivedMessage.TimestampUtc} (ticks: {receivedMessage.TimestampUtc.Ticks})");
                    this.HandleStatusEvent(receivedMessage);
                }
                else if (!isFirstIteration)
                {
                    Log.Warn("Unknown message received, ignore");
                }

                isFirstIteration = false;
                receivedMessage = await task;
            }
        }

        private void HandleStatusEvent(ServerStatusEvent? lastStatusEvent)
        {
            // A message type not covered by any case is ignored without a log entry.
            switch (lastStatusEvent)
            {
                case DatabaseUpgradeStatusEvents databaseUpgradeStatusEvent:
                    this.HandleDatabaseUpgradeStatusEvents(databaseUpgradeStatusEvent);
                    break;
                case IncomingPortsBlockedStatusEvent incomingPortsBlockedEvent:
                    this.HandleIncomingPortsBlocked(incomingPortsBlockedEvent);
                    break;
                case ServerCertificateValidationEvent serverCertificateValidationEvent:
                    this.HandleServerCertificateValidation(serverCertificateValidationEvent);
                    break;
                case null:
                    Log.Warn("Unknown message received, ignore");
                    break;
            }
        }

        private void HandleDatabaseUpgradeStatusEvents(DatabaseUpgradeStatusEvents databaseUpgradeStatusEvent)
        {
            // The whole batch is dropped unless its own timestamp is later than that of the last
            // accepted batch.
            if (!this.upgradeStatusEventArgsFactory.IsNewerEvent(databaseUpgradeStatusEvent.TimestampUtc))
            {
                return;
            }

            // Entries are grouped by mode, sorted by time within each group, and the groups are
            // ordered by their earliest entry. For example, entries (A,t3), (B,t1), (A,t2) produce
            // B:[t1] first, then A:[t2,t3].
            var events = databaseUpgradeStatusEvent.Events
                .GroupBy(x => x.Mode)
                .Select(group => (mode: group.Key, statusEvents: group.OrderBy(y => y.TimestampUtc).ToArray()))
                .OrderBy(x => x.statusEvents.First().TimestampUtc);

            foreach (var (mode, statusEvents) in events)
            {
                // A mode whose entries yield no valid status raises no event.
                if (this.upgradeStatusEventArgsFactory.TryCreateEventArgs(mode, statusEvents, out var eventArgs))
                {
                    this.UpgradeStatusChanged?.Invoke(this, eventArgs);
                }
            }
        }

        private void HandleIncomingPortsBlocked(IncomingPortsBlockedStatusEvent incomingPortsBlockedEvent)
        {
            if (!this.incomingPortsBlockedEventArgsFactory.TryCreateEventArgs(incomingPortsBlockedEvent, out var eventArgs))
            {
                return;
            }

            this.IncomingPortsBlocked?.Invoke(this, eventArgs);
        }

        private void HandleServerCertificateValidation(ServerCertificateValidationEvent serverCertificateValidationEvent)
        {
            this.ServerCertificateValidation?.Invoke(
                sender: this,
                e: new ServerCertificateValidationEventArgs(
                    certificateSubjectName: serverCertificateValidationEvent.CertificateSubjectName,
                    expiresIn: TimeSpan.FromSeconds(serverCertificateValidationEvent.ExpiresInSeconds),
                    serverCertificateValidityState: serverCertificateValidationEvent.ServerCertificateValidityState)
            );
        }
    }
}

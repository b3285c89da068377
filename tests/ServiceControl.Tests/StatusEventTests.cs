using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using CA.Core.ServiceControlCommunication;
using CA.Core.ServiceControlCommunication.Messages;
using ServiceControl.Components.StatusReceiving;
using ServiceControl.Components.StatusReceiving.Private;
using Telvonex.DependencyInjection;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The server's UDP status messages, received on 127.0.0.1 and turned into the service control's events.
    /// </summary>
    public class StatusEventTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public async Task Status_messages_sent_over_udp_reach_the_service_control_as_events()
        {
            var port = GetFreeUdpPort();
            var service = CreateReceiverService(port);
            var upgrades = new BlockingQueue<UpgradeStatusEventArgs>();
            var blocked = new BlockingQueue<IncomingPortsBlockedEventArgs>();
            var certificates = new BlockingQueue<ServerCertificateValidationEventArgs>();
            service.UpgradeStatusChanged += (s, e) => upgrades.Add(e);
            service.IncomingPortsBlocked += (s, e) => blocked.Add(e);
            service.ServerCertificateValidation += (s, e) => certificates.Add(e);
            service.StartReceiving();

            var t0 = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            using (var sender = new UdpClient())
            {
                Send(sender, port, new DatabaseUpgradeStatusEvents
                {
                    TimestampUtc = t0,
                    Events = new[]
                    {
                        new DatabaseUpgradeStatusEvent { EventId = Guid.NewGuid(), Mode = DatabaseUpgradeMode.Upgrading, TimestampUtc = t0.AddSeconds(3), DatabaseName = DatabaseName.Main, MigrationCurrent = 2, MigrationTotal = 5 },
                        new DatabaseUpgradeStatusEvent { EventId = Guid.NewGuid(), Mode = DatabaseUpgradeMode.Begin, TimestampUtc = t0.AddSeconds(1) },
                        new DatabaseUpgradeStatusEvent { EventId = Guid.NewGuid(), Mode = DatabaseUpgradeMode.Upgrading, TimestampUtc = t0.AddSeconds(2), Operation = DatabaseUpgradeOperation.AlterTable, TargetTable = "CAMERA" },
                    }
                });

                // Grouped by mode, the group with the earliest step first, each group oldest first.
                var first = upgrades.Take(Wait);
                Assert.Equal(DatabaseUpgradeMode.Begin, first.Mode);
                Assert.Equal(UpgradeMode.Begin, Assert.Single(first.UpgradeStatuses).Mode);
                var second = upgrades.Take(Wait);
                Assert.Equal(DatabaseUpgradeMode.Upgrading, second.Mode);
                Assert.Equal(new[] { t0.AddSeconds(2), t0.AddSeconds(3) }, new[] { second.UpgradeStatuses[0].TimestampUtc, second.UpgradeStatuses[1].TimestampUtc });
                Assert.Equal(UpgradeOperation.AlterTable, second.UpgradeStatuses[0].Operation);
                Assert.Equal(DatabaseName.Main, second.UpgradeStatuses[1].DatabaseName);

                // Not a status message: ignored, and the receiver goes on.
                sender.Send(new byte[] { 1, 2, 3 }, 3, new IPEndPoint(IPAddress.Loopback, port));

                Send(sender, port, new IncomingPortsBlockedStatusEvent { TimestampUtc = t0, Ports = new[] { 55756, 55757 } });
                Assert.Equal(new[] { 55756, 55757 }, blocked.Take(Wait).Ports);

                Send(sender, port, new ServerCertificateValidationEvent { TimestampUtc = t0, CertificateSubjectName = "CN=server", ExpiresInSeconds = 3600, ServerCertificateValidityState = ServerCertificateValidityState.ExpiringSoon });
                var certificate = certificates.Take(Wait);
                Assert.Equal("CN=server", certificate.CertificateSubjectName);
                Assert.Equal(TimeSpan.FromHours(1), certificate.ExpiresIn);
                Assert.Equal(ServerCertificateValidityState.ExpiringSoon, certificate.ServerCertificateValidityState);
            }
        }

        [Fact]
        public void An_upgrade_message_not_newer_than_the_last_one_is_dropped()
        {
            var factory = new UpgradeStatusEventArgsFactory();
            var t0 = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);

            Assert.True(factory.IsNewerEvent(t0));
            Assert.False(factory.IsNewerEvent(t0));
            Assert.False(factory.IsNewerEvent(t0.AddSeconds(-1)));
            Assert.True(factory.IsNewerEvent(t0.AddTicks(1)));
        }

        [Fact]
        public void Server_upgrade_modes_are_shown_as_fewer_stages_and_unknown_ones_are_dropped()
        {
            UpgradeMode? Convert(DatabaseUpgradeMode mode) => UpgradeStatus.Create(new DatabaseUpgradeStatusEvent { Mode = mode })?.Mode;

            Assert.Equal(UpgradeMode.Upgrading, Convert(DatabaseUpgradeMode.MoreBackups));
            Assert.Equal(UpgradeMode.DatabaseUpgradeUnsupported, Convert(DatabaseUpgradeMode.DatabaseTooOldToBackUp));
            Assert.Equal(UpgradeMode.DatabaseUpgradeUnsupported, Convert(DatabaseUpgradeMode.DatabaseTooNewToUpgrade));
            Assert.Equal(UpgradeMode.DatabaseInitializationFailed, Convert(DatabaseUpgradeMode.DatabaseInitializationFailed));
            Assert.Null(Convert(DatabaseUpgradeMode.Startup));

            // A step is complete when its overall progress or its operation's progress reaches 1.
            Assert.True(UpgradeStatus.Create(new DatabaseUpgradeStatusEvent { Mode = DatabaseUpgradeMode.Upgrading, Progress = 1 }).IsCompletedStatus);
            Assert.True(UpgradeStatus.Create(new DatabaseUpgradeStatusEvent { Mode = DatabaseUpgradeMode.Upgrading, Operation = DatabaseUpgradeOperation.Insert, OperationProgress = 1 }).IsCompletedStatus);
            Assert.False(UpgradeStatus.Create(new DatabaseUpgradeStatusEvent { Mode = DatabaseUpgradeMode.Upgrading, OperationProgress = 1 }).IsCompletedStatus);
        }

        [Fact]
        public void A_blocked_ports_message_without_ports_raises_nothing()
        {
            var factory = new IncomingPortsBlockedEventArgsFactory();

            Assert.False(factory.TryCreateEventArgs(new IncomingPortsBlockedStatusEvent { Ports = new int[0] }, out var none));
            Assert.Null(none);
        }

        /// <summary>
        /// As 078/070 join it: the receiver comes from the CA.Core assembly scan, the port from the product's
        /// status event settings.
        /// </summary>
        private static IServerStatusEventReceiverService CreateReceiverService(int port)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies("CA.Core");
            var container = builder.Build();
            return new ServerStatusEventReceiverService(
                new PortConfig(port),
                new EndsQuietly(container.Resolve<IServiceControlMessageReceiver>()),
                new UpgradeStatusEventArgsFactory(),
                new IncomingPortsBlockedEventArgsFactory());
        }

        private static void Send(UdpClient sender, int port, ServerStatusEvent message)
        {
            var datagram = ServiceControlMessageSerializer.Serialize(message);
            sender.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, port));
        }

        private static int GetFreeUdpPort()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }

        private sealed class PortConfig : IServerStatusEventConfig
        {
            public PortConfig(int udpPort)
            {
                UdpPort = udpPort;
            }

            public int UdpPort { get; }
        }

        /// <summary>
        /// The receive loop never ends; when the test host closes the socket, the pending receive waits forever
        /// instead of faulting the loop (which would end the test host).
        /// </summary>
        private sealed class EndsQuietly : IServiceControlMessageReceiver
        {
            private readonly IServiceControlMessageReceiver receiver;

            public EndsQuietly(IServiceControlMessageReceiver receiver)
            {
                this.receiver = receiver;
            }

            public void BindPort(int port) => receiver.BindPort(port);

            public async Task<ServerStatusEvent> ReceiveAsync()
            {
                try
                {
                    return await receiver.ReceiveAsync();
                }
                catch (Exception)
                {
                    return await new TaskCompletionSource<ServerStatusEvent>().Task;
                }
            }
        }

        private sealed class BlockingQueue<T>
        {
            private readonly System.Collections.Concurrent.BlockingCollection<T> items = new System.Collections.Concurrent.BlockingCollection<T>();

            public void Add(T item) => items.Add(item);

            public T Take(TimeSpan timeout)
            {
                Assert.True(items.TryTake(out var item, timeout), "no event within " + timeout);
                return item;
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using AcsServerHost;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.FileSystem;
using CA.Core.Net;
using CA.Core.Reflection;
using CA.Core.Telemetering;
using Moq;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.ClientCommunication.Connection.Private;
using Telvonex.ClientCommunication.Connection.Private.CertificateValidation;
using Telvonex.ClientCommunication.Connection.Private.EventHandling;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;
using WindowsClientApi.Common.Versions;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;
using Xunit;

namespace Telvonex.ClientCommunication.Tests
{
    /// <summary>
    /// The client's log-on (SessionInitializerService) and session against the ACS server stand-in on 127.0.0.1.
    /// </summary>
    public sealed class SessionInitializerServiceTests : IDisposable
    {
        private const string User = "operator";
        private const string Password = "secret";

        private readonly RemotingClient remotingClient = new RemotingClient(new ClientExceptionWhitelist());
        private readonly IDevelopmentFeatures developmentFeatures = Mock.Of<IDevelopmentFeatures>();
        private readonly CertificatePinningService pinning = new CertificatePinningService(Mock.Of<IServerNameLookupService>());
        private readonly RecordingEventMessenger messenger = new RecordingEventMessenger();
        private AcsServer server;

        public SessionInitializerServiceTests()
        {
            server = StartServer("server-a.pfx", 0);
        }

        [Fact]
        public async Task LogOnPinsCertificateDeliversServerEventsAndLogsOffAtEnd()
        {
            var session = await CreateService().ConnectAsync(ContactData(Password), ServerId.Empty, CancellationToken.None);

            Assert.Equal((ServerId)server.ServerId, session.ServerId);
            Assert.Equal("ACS test server", session.ServerName);
            Assert.Equal(SessionFacade.AccountSid, session.UserSid);
            Assert.Equal(1, server.Sessions.Count);
            Assert.True(pinning.TryGet(new DnsEndPoint("127.0.0.1", server.Port), out var pinnedHash));
            Assert.Equal(Sha256(LoadCertificate("server-a.pfx")), pinnedHash);

            var connection = new Mock<IRemoteServerConnection>();
            connection.SetupGet(c => c.RemoteUri).Returns(session.RemoteUri);
            var connections = new Mock<IRemoteServerConnectionService>();
            connections.Setup(c => c.TryGetRemoteServerConnection(session.ServerId)).Returns(connection.Object);
            remotingClient.AddResolver(new Servers.Private.ServerIdResolver(() => connections.Object));

            using (var sessionCts = new CancellationTokenSource())
            {
                var running = session.RunSessionAsync(new CancellationTokenSource(), sessionCts.Token);
                await WaitUntilAsync(() => server.Events.SubscriberCount == 1);
                server.Events.Publish(new ServerStatusChangedEventArgsDto(new ServerIdDto(server.ServerId), ServerStatusDto.Ok, ServerStatusDto.NoContact));

                Assert.True(messenger.Published.TryTake(out var published, 10000));
                var statusChanged = Assert.IsType<ServerStatusChangedEventArgsDto>(published);
                Assert.Equal(ServerStatusDto.Ok, statusChanged.NewServerStatusDto);

                sessionCts.Cancel();
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => running);
            }

            await WaitUntilAsync(() => server.Sessions.Count == 0);
        }

        /// <summary>
        /// The ACM client (028/062) joins the session code with its own registrations: ACM's server defaults, which
        /// refuse the reverse proxy offset ACM has no use for.
        /// </summary>
        [Fact]
        public async Task AcmClientLogsOnThroughItsOwnRegistrations()
        {
            // (AcmProductInformation reads the entry assembly's version, which a test host lacks: its names as AdmConfig gives them)
            var productInformation = Mock.Of<IProductInformation>(p => p.CompanyName == "Telvonex Communications" && p.ProductName == "TELVONEX Device Manager" && p.TelvonexProduct == TelvonexProduct.Acm);

            var builder = new ContainerBuilder();
            builder.AddIsExcluded(t => Reflect.HasAttribute(t, typeof(AcsOnlyAttribute)));
            builder.RegisterAllTypesInAssemblies("Telvonex.Remoting", "Telvonex.ClientCommunication", "CA.Core", "AdmConfig");
            builder.RegisterAsSingleInstance<ProtocolVersion>();
            builder.RegisterAsSingleInstance<IProductInformation>(productInformation);
            builder.RegisterAsSingleInstance<IClientInformationService>(new TestClientInformation());
            // (the client assembly's server name lookup; pinning asks it only for names, not for 127.0.0.1)
            builder.RegisterAsSingleInstance(Mock.Of<IServerNameLookupService>());
            builder.RegisterAsSingleInstance(FileVersionUtilities());
            FacadeInterfaceRegistration.RegisterRemoteInterfaces(builder);

            using (var container = builder.Build())
            {
                ServiceResolver.SetDefaultResolver(container);
                var session = await container.Resolve<ISessionInitializerService>().ConnectAsync(ContactData(Password), ServerId.Empty, CancellationToken.None);

                Assert.Equal((ServerId)server.ServerId, session.ServerId);
                Assert.Equal(1, server.Sessions.Count);
            }
        }

        /// <summary>
        /// The ACS client's registrations: a log-on's connection in the connection service, and facade calls that name
        /// their server only by the Dtos they pass (the alarm list's IdDto, the acknowledged alarms' list, the autotracking
        /// target's CameraIdDto, which is no Dto) reach that server through the container's remoting client and its ServerIdResolver.
        /// </summary>
        [Fact]
        public async Task CallsNamingTheirServerByTheirDtosReachItsConnection()
        {
            var raised = server.Alarms.Raise("Door forced");

            using (var container = AcsClientContainer())
            {
                var connection = await LogOnAsync(container, server);
                var alarmFacade = container.Resolve<IAlarmFacade>();

                var alarms = (await alarmFacade.GetLatestUnacknowledgedAsync(new IdDto(server.ServerId, 100), CancellationToken.None)).ToList();
                Assert.Equal(raised.Id, Assert.Single(alarms).Id);
                await alarmFacade.AcknowledgeAlarmsAsync(alarms, CancellationToken.None);
                Assert.True(raised.Acknowledged);
                await container.Resolve<IPtzAutotrackingFacade>().SetPtzAutotrackingTargetAsync(new CameraIdDto(server.ServerId, 7), 3, CancellationToken.None);
                Assert.Equal(3, server.Autotracking.Targets[7]);

                await connection.DisconnectAsync();
            }
        }

        /// <summary>
        /// Two servers logged on at once (the log-on page's server list, the servers dialog's Connect): the ACS client's
        /// connection service of the default (legacy) mode holds a connection for each, and each call reaches its own server.
        /// </summary>
        [Fact]
        public async Task TwoServersLoggedOnAtOnceEachCallReachesItsOwnServer()
        {
            using (var second = StartServer("server-b.pfx", 0))
            using (var container = AcsClientContainer())
            {
                var servers = new[] { server, second };
                var raised = servers.Select(s => s.Alarms.Raise("Door forced at " + s.Port)).ToList();
                var connections = new[] { await LogOnAsync(container, server), await LogOnAsync(container, second) };
                var alarmFacade = container.Resolve<IAlarmFacade>();

                foreach (var i in new[] { 0, 1 })
                {
                    var alarms = await alarmFacade.GetLatestUnacknowledgedAsync(new IdDto(servers[i].ServerId, 100), CancellationToken.None);
                    Assert.Equal(raised[i].Title, Assert.Single(alarms).Title);
                    await connections[i].DisconnectAsync();
                }
            }
        }

        /// <summary>
        /// The IsSystemServer start switch gives the container that mode's connection service (one communication server).
        /// </summary>
        [Fact]
        public void SystemServerModeGetsItsOwnConnectionService()
        {
            DevelopmentFeaturesConfiguration.Apply(new[] { "--IsSystemServer" }, TelvonexProductType.Client);
            try
            {
                using (var container = AcsClientContainer())
                {
                    Assert.IsType<Servers.Private.SystemServer.RemoteServerConnectionAdapterService>(container.Resolve<IRemoteServerConnectionService>());
                }
            }
            finally
            {
                DevelopmentFeaturesConfiguration.Apply(new[] { "--IsSystemServer=false" }, TelvonexProductType.Client);
            }
        }

        /// <summary>
        /// The server list's check of a server the client is connected to fails (here: a wrong password) and drops its
        /// own connection; the session's event listening on the same server goes on.
        /// </summary>
        [Fact]
        public async Task FailedCheckOfAConnectedServerLeavesItsSessionListening()
        {
            var service = CreateService();
            var session = await service.ConnectAsync(ContactData(Password), ServerId.Empty, CancellationToken.None);

            using (var sessionCts = new CancellationTokenSource())
            {
                var running = session.RunSessionAsync(new CancellationTokenSource(), sessionCts.Token);
                await WaitUntilAsync(() => server.Events.SubscriberCount == 1);

                await Assert.ThrowsAsync<CredentialsMismatchException>(() => service.GetServerInformationAsync(ContactData("wrong"), session.ServerId, CancellationToken.None));

                // (a stopped listening ends the session within milliseconds)
                await Task.WhenAny(running, Task.Delay(1000));
                Assert.False(running.IsCompleted);
                server.Events.Publish(new ServerStatusChangedEventArgsDto(new ServerIdDto(server.ServerId), ServerStatusDto.Ok, ServerStatusDto.NoContact));
                Assert.True(messenger.Published.TryTake(out _, 10000));
                sessionCts.Cancel();
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => running);
            }
        }

        /// <summary>
        /// A server that refuses the connection is "no contact" to the log-on and the server list: System.ServiceModel's
        /// EndpointNotFoundException, neither a timeout nor an unresolved name inside (LogOnService, ServerInformationRetriever).
        /// </summary>
        [Fact]
        public async Task RefusedConnectionIsEndpointNotFound()
        {
            var contactData = ContactData(Password);
            server.Dispose();

            var ex = await Assert.ThrowsAsync<EndpointNotFoundException>(
                () => CreateService().ConnectAsync(contactData, ServerId.Empty, CancellationToken.None));

            Assert.IsType<SocketException>(ex.InnerException);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            await Assert.ThrowsAsync<CredentialsMismatchException>(
                () => CreateService().ConnectAsync(ContactData("wrong"), ServerId.Empty, CancellationToken.None));

            Assert.Equal(0, server.Sessions.Count);
        }

        [Fact]
        public async Task PinnedCertificateIsAcceptedAndChangedOneRefused()
        {
            var port = server.Port;
            var endPoint = new DnsEndPoint("127.0.0.1", port);
            pinning.AddOrReplace(endPoint, Sha256(LoadCertificate("server-a.pfx")));
            var validator = new PinnedCertificateValidator(pinning, developmentFeatures, Mock.Of<IServerNameLookupService>()).GetValidator();
            var uri = new RemoteUri(new Uri($"net.tcp://127.0.0.1:{port}/"), new NetworkCredential(User, Password), validator);
            var versionFacade = (IVersionFacade)remotingClient.CreateProxy(typeof(IVersionFacade));

            Assert.Equal(new ProtocolVersion().Version, remotingClient.Call(() => versionFacade.ProtocolVersion, uri, CancellationToken.None));

            server.Dispose();
            server = StartServer("server-b.pfx", port);
            var ex = Assert.Throws<CommunicationException>(() => remotingClient.Call(() => versionFacade.ProtocolVersion, uri, CancellationToken.None));
            var refusal = Assert.IsType<CertificateFirstTrustException>(ex.InnerException);
            Assert.Equal(Sha256(LoadCertificate("server-b.pfx")), refusal.CertificateValidationDetails.Sha256Hash);
        }

        [Fact]
        public void CertificatePinnedForOneServerIsNotTrustedOnAnother()
        {
            var certificate = LoadCertificate("server-a.pfx");
            pinning.AddOrReplace(new DnsEndPoint("127.0.0.1", server.Port), Sha256(certificate));

            Assert.Equal(CertificateValidationStatus.Valid, pinning.Validate(certificate, new DnsEndPoint("127.0.0.1", server.Port), SslPolicyErrors.None).Status);
            Assert.Equal(CertificateValidationStatus.Untrusted, pinning.Validate(certificate, new DnsEndPoint("127.0.0.2", server.Port), SslPolicyErrors.None).Status);
        }

        public void Dispose() => server.Dispose();

        private SessionInitializerService CreateService()
        {
            var sessionFacade = Facade<ISessionFacade>();
            var serverDefaults = new Mock<IServerDefaultValues>();
            serverDefaults.SetupGet(d => d.DefaultRemotingBasePort).Returns(55756);
            serverDefaults.SetupGet(d => d.DefaultRemotingTcpPortOffset).Returns(2);
            serverDefaults.SetupGet(d => d.ReverseProxyPortFallbackOffset).Returns(3);
            return new SessionInitializerService(
                sessionFacade,
                Facade<IVersionFacade>(),
                Facade<IServerInformationFacade>(),
                new TestClientInformation(),
                new SessionProvider(sessionFacade, new ServerEventReceiver(Facade<IEventSubscriptionFacade>()), remotingClient, () => new ServerEventMessenger(messenger)),
                FileVersionUtilities(),
                new ProtocolVersion(),
                remotingClient,
                serverDefaults.Object,
                new CertificateValidatorCreator(
                    () => new LocalHostValidator(pinning, developmentFeatures),
                    () => new IgnoreCertificateValidator(),
                    protocol => new PinnedCertificateValidator(pinning, developmentFeatures, Mock.Of<IServerNameLookupService>())),
                new ServicePrincipalNameService(new ServicePrincipalNamesWrapper(), Mock.Of<IDnsWrapper>()),
                developmentFeatures,
                Mock.Of<IProductInformation>());
        }

        /// <summary>
        /// The ACS client's registrations (022's RegisterTypes) of the parts these tests use, in the default mode.
        /// </summary>
        private IContainer AcsClientContainer()
        {
            var serverDefaults = new Mock<IServerDefaultValues>();
            serverDefaults.SetupGet(d => d.DefaultRemotingBasePort).Returns(55756);
            serverDefaults.SetupGet(d => d.DefaultRemotingTcpPortOffset).Returns(2);

            var builder = new ContainerBuilder();
            MutuallyExclusiveClasses.Exclude(builder);
            builder.RegisterAllTypesInAssemblies("Telvonex.Remoting", "Telvonex.ClientCommunication", "CA.Core");
            builder.RegisterAsSingleInstance<ProtocolVersion>();
            builder.RegisterAsSingleInstance(Mock.Of<IProductInformation>(p => p.TelvonexProduct == TelvonexProduct.Acs));
            builder.RegisterAsSingleInstance<IClientInformationService>(new TestClientInformation());
            builder.RegisterAsSingleInstance(Mock.Of<IServerNameLookupService>());
            builder.RegisterAsSingleInstance(FileVersionUtilities());
            builder.RegisterAsSingleInstance(serverDefaults.Object);
            builder.RegisterAsSingleInstance(developmentFeatures);
            builder.RegisterAsSingleInstance(Mock.Of<IDispatcherService>());
            // (the telemetry settings live in AcsConfig's registry paths)
            builder.RegisterAsSingleInstance(Mock.Of<ITelemetryConfigurationService>());
            FacadeInterfaceRegistration.RegisterRemoteInterfaces(builder);
            var container = builder.Build();
            ServiceResolver.SetDefaultResolver(container);
            return container;
        }

        /// <summary>
        /// LogOnService's steps for a server: its connection, connected, then added to the connection service.
        /// </summary>
        private static async Task<IRemoteServerConnection> LogOnAsync(IContainer container, AcsServer acsServer)
        {
            var connection = container.Resolve<Func<ServerConnectData, IRemoteServerConnection>>()(new ServerConnectData(
                "127.0.0.1", acsServer.Port, new NetworkCredential(User, Password), ServerId.Empty, InventoryId.Empty, false, ServerAuthenticationMode.Default, false));
            await connection.ConnectAsync(CancellationToken.None);
            container.Resolve<IRemoteServerConnectionService>().Add(connection);
            return connection;
        }

        /// <summary>
        /// The client's file version; the test host has no entry assembly to read it from.
        /// </summary>
        private static IFileVersionUtilities FileVersionUtilities()
        {
            var fileVersion = new Mock<IFileVersionInfo>();
            fileVersion.Setup(f => f.ToFileVersion()).Returns(new Version(0, 0, 0));
            var fileVersionUtilities = new Mock<IFileVersionUtilities>();
            fileVersionUtilities.Setup(f => f.GetInfoForEntryAssembly()).Returns(fileVersion.Object);
            return fileVersionUtilities.Object;
        }

        private ServerContactData ContactData(string password) =>
            new ServerContactData(IPAddress.Loopback, "127.0.0.1", server.Port, new NetworkCredential(User, password));

        private T Facade<T>() => (T)remotingClient.CreateProxy(typeof(T));

        private static AcsServer StartServer(string certificateFile, int port)
        {
            var started = new AcsServer(new IPEndPoint(IPAddress.Loopback, port), LoadCertificate(certificateFile), "ACS test server", Guid.NewGuid(), new NetworkCredential(User, Password));
            started.Start();
            return started;
        }

        private static X509Certificate2 LoadCertificate(string file) =>
            new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates", file), "test");

        private static string Sha256(X509Certificate certificate) => CertificateHashHelper.GetCertificateHashOrDefault(certificate, new DnsEndPoint("127.0.0.1", 0));

        private static async Task WaitUntilAsync(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(50);
            }

            Assert.True(condition());
        }

        /// <summary>
        /// ClientInformationService reads the Windows user's SID, which Mono does not implement.
        /// </summary>
        private sealed class TestClientInformation : IClientInformationService
        {
            public ClientInformationDto GetClientInformation() => new ClientInformationDto(Environment.MachineName, Environment.UserName);
        }

        /// <summary>
        /// The subscriber: records every event published to it.
        /// </summary>
        private sealed class RecordingEventMessenger : IEventMessenger
        {
            public BlockingCollection<object> Published { get; } = new BlockingCollection<object>();

            public void Publish<TEventMessage>(TEventMessage eventMessage) => Published.Add(eventMessage);

            public void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler) => throw new NotSupportedException();

            public void Subscribe<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter) => throw new NotSupportedException();

            public void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler) => throw new NotSupportedException();

            public void SubscribeOnUIThread<TEventMessage>(Action<TEventMessage> eventHandler, Predicate<TEventMessage> filter) => throw new NotSupportedException();

            public void Unsubscribe<TEventMessage>(Action<TEventMessage> eventHandler) => throw new NotSupportedException();
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using AcsServerHost;
using CA.Core.Remoting;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Server;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;
using WindowsClientApi.Common.Versions;
using WindowsClientApi.Services.Views;
using WindowsClientApi.VideoSourceHandling.Ptz;
using Xunit;

namespace Telvonex.Remoting.Tests
{
    public class RemotingClientTests
    {
        private static readonly ClientInformationDto Client = new ClientInformationDto("test-pc", "tester");

        [Fact]
        public async Task LogOnThroughFacadeProxyOpensSessionOnServer()
        {
            using (var fixture = new ServerFixture())
            {
                var logOn = await fixture.Proxy<ISessionFacade>().LogOnAsync(fixture.Uri(), Client, CommunicationType.Tcp, CancellationToken.None);

                Assert.Equal(fixture.Server.ServerId, logOn.ServerId);
                Assert.Equal(SessionFacade.AccountSid, logOn.UserSid);
                Assert.Equal(1, fixture.Server.Sessions.Count);
                var protocolVersion = fixture.Client.Call(() => fixture.Proxy<IVersionFacade>().ProtocolVersion, fixture.Uri(), CancellationToken.None);
                Assert.Equal(new ProtocolVersion().Version, protocolVersion);
            }
        }

        [Fact]
        public async Task ServerEventsReachSubscriberByLongPollingUntilCancelled()
        {
            using (var fixture = new ServerFixture())
            using (var cts = new CancellationTokenSource())
            {
                var received = new BlockingCollection<ServerEventArgs>();
                var listening = fixture.Proxy<IEventSubscriptionFacade>().GetEventsAsync(
                    fixture.Uri(), new RemoteResults<Data>(data => received.Add(data.As<ServerEventArgs>())), cts.Token);
                await WaitUntilAsync(() => fixture.Server.Events.SubscriberCount == 1);

                fixture.Server.Events.Publish(new ServerStatusChangedEventArgsDto(new ServerIdDto(fixture.Server.ServerId), ServerStatusDto.Ok, ServerStatusDto.NoContact));

                Assert.True(received.TryTake(out var serverEvent, 10000));
                var statusChanged = Assert.IsType<ServerStatusChangedEventArgsDto>(serverEvent);
                Assert.Equal(ServerStatusDto.Ok, statusChanged.NewServerStatusDto);
                Assert.Equal(fixture.Server.ServerId, statusChanged.ServerIdDto.ServerId);

                cts.Cancel();
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => listening);
                await WaitUntilAsync(() => fixture.Server.Events.SubscriberCount == 0);
            }
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAsInvalidCredentials()
        {
            using (var fixture = new ServerFixture())
            {
                var ex = await Assert.ThrowsAsync<SecurityAccessDeniedException>(
                    () => fixture.Proxy<ISessionFacade>().LogOnAsync(fixture.Uri(password: "wrong"), Client, CommunicationType.Tcp, CancellationToken.None));

                Assert.IsType<InvalidCredentialException>(ex.InnerException);
                Assert.Equal(0, fixture.Server.Sessions.Count);
            }
        }

        [Fact]
        public async Task ChangedServerCertificateIsRefusedWithTheValidatorsReason()
        {
            var pinned = ServerFixture.LoadCertificate("server-a.pfx").GetCertHashString();
            var refusal = new InvalidOperationException("certificate is not the pinned one");
            CustomCertificateValidator pinning = (certificate, errors, chain, endPoint) =>
                certificate.GetCertHashString() == pinned ? true : throw refusal;

            using (var fixture = new ServerFixture("server-b.pfx"))
            {
                var ex = await Assert.ThrowsAsync<CommunicationException>(
                    () => fixture.Proxy<ISessionFacade>().LogOnAsync(fixture.Uri(validator: pinning), Client, CommunicationType.Tcp, CancellationToken.None));

                Assert.Same(refusal, ex.InnerException);
                Assert.Equal(0, fixture.Server.Sessions.Count);
            }
        }

        [Fact]
        public async Task ServerFaultsAreRebuiltOnlyAsAllowed()
        {
            var host = new RemotingHost(new IPEndPoint(IPAddress.Loopback, 0), ServerFixture.LoadCertificate("server-a.pfx"), caller => true);
            host.Register<IFailingFacade>(new FailingFacade());
            host.Start();
            var whitelist = new Client.ClientExceptionWhitelist();
            whitelist.AddWhitelistedException(message => new ViewException(message));
            var client = new Client.RemotingClient(whitelist);
            var uri = new RemoteUri(new Uri($"net.tcp://127.0.0.1:{host.Port}/"), new NetworkCredential("any", "any"), (c, e, ch, ep) => true);
            var facade = (IFailingFacade)client.CreateProxy(typeof(IFailingFacade));
            var previous = DevelopmentFeatures.EnableDeserializationWhitelist;
            try
            {
                DevelopmentFeatures.EnableDeserializationWhitelist = true;
                var listed = await Assert.ThrowsAsync<ViewException>(() => facade.FailAsync(uri, nameof(ViewException), CancellationToken.None));
                Assert.Equal("failed with ViewException", listed.Message);
                await Assert.ThrowsAsync<FaultException>(() => facade.FailAsync(uri, nameof(PtzException), CancellationToken.None));

                DevelopmentFeatures.EnableDeserializationWhitelist = false;
                await Assert.ThrowsAsync<PtzException>(() => facade.FailAsync(uri, nameof(PtzException), CancellationToken.None));
            }
            finally
            {
                DevelopmentFeatures.EnableDeserializationWhitelist = previous;
                host.Dispose();
            }
        }

        private static async Task WaitUntilAsync(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(50);
            }

            Assert.True(condition());
        }

        [ServiceContract]
        public interface IFailingFacade
        {
            Task FailAsync(Uri uri, string exceptionName, CancellationToken ct);
        }

        private sealed class FailingFacade : IFailingFacade
        {
            public Task FailAsync(Uri uri, string exceptionName, CancellationToken ct)
            {
                var message = "failed with " + exceptionName;
                throw exceptionName == nameof(ViewException) ? new ViewException(message) : (Exception)new PtzException(message);
            }
        }
    }
}

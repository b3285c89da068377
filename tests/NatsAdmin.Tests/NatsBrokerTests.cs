using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using NATS.Client;
using NatsAdmin.ComponentOnboarding;
using NatsAdmin.NatsBroker.Monitoring;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;
using Xunit;

namespace NatsAdmin.Tests;

/// <summary>
/// NatsAdmin's jobs against the broker, its services built by Program.AddNatsAdminServices.
/// </summary>
public class NatsBrokerTests(NatsBrokerFixture broker) : IClassFixture<NatsBrokerFixture>
{
    private ServiceProvider CreateNatsAdmin()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AcsEnvironment:ACS_COMPONENT_DATA_PATH"] = broker.DataPath,
            ["AcsEnvironment:ACS_NATS_BROKER_PORT"] = broker.Port.ToString(),
            ["AcsEnvironment:ACS_PORT_NUMBER_BASE"] = "29200",
            ["AcsEnvironment:ACS_CLIENT_CERTIFICATE_PATH"] = broker.CertificatePath("telvonex_natsadmin"),
            ["AcsEnvironment:ACS_CLIENT_PRIVATE_KEY_PATH"] = broker.KeyPath("telvonex_natsadmin"),
        }).Build();
        var services = new ServiceCollection().AddLogging();
        Program.AddNatsAdminServices(services, configuration);
        return services.BuildServiceProvider();
    }

    private static bool CanConnect(NatsBrokerFixture broker, string user)
    {
        var options = ConnectionFactory.GetDefaultOptions();
        options.Url = $"tls://127.0.0.1:{broker.Port}";
        options.Secure = true;
        options.AllowReconnect = false;
        options.AddCertificate(broker.LoadClientCertificate(user));
        try
        {
            using var connection = new ConnectionFactory().CreateConnection(options);
            return true;
        }
        catch (NATSException)
        {
            return false;
        }
    }

    /// <summary>
    /// Onboarding then a components-sync request from the ACS server: user.conf gets the required
    /// users and the listed component, the broker reloads, and the new component can connect.
    /// </summary>
    [Fact]
    public async Task SyncRequest_WritesUserConfAndTheReloadedBrokerAdmitsTheComponent()
    {
        await using var natsAdmin = CreateNatsAdmin();
        var onboarding = natsAdmin.GetRequiredService<IComponentOnboardingService>();
        await onboarding.StartAsync(CancellationToken.None);
        try
        {
            Assert.False(CanConnect(broker, "lannetor"));
            await using var acsServer = new ClientFactory(broker.SettingsFor("acsserver"), NullLoggerFactory.Instance).CreateUserClient("AcsServer", "test");
            var requester = acsServer.GetRequester<ISyncComponentsRequestsChannelV1, SyncComponentsRequestV1, SyncComponentsReplyV1>();

            var reply = await requester.RequestAsync(new SyncComponentsRequestV1 { ComponentIds = ["lannetor"] });

            Assert.Equal(200, reply.ReplyStatus.StatusCode);
            using var userConf = JsonDocument.Parse(await File.ReadAllTextAsync(broker.UserConfPath));
            var users = userConf.RootElement.GetProperty("accounts").GetProperty("AccountForComponents").GetProperty("users").EnumerateArray()
                .ToDictionary(user => user.GetProperty("user").GetString()!, user => user.GetProperty("permissions"));
            Assert.Equal(["acsserver.component@natsbroker.localhost", "lannetor.component@natsbroker.localhost", "telvonex_natsadmin.component@natsbroker.localhost"], users.Keys.Order());
            Assert.Contains("external.lannetor.>", users["lannetor.component@natsbroker.localhost"].GetProperty("subscribe").GetProperty("allow").EnumerateArray().Select(s => s.GetString()));
            Assert.True(broker.ReloadCount >= 2);
            Assert.True(CanConnect(broker, "lannetor"));
        }
        finally
        {
            await onboarding.StopAsync();
        }
    }

    [Fact]
    public async Task SyncRequest_MalformedPayloadIsAnsweredWithAnError()
    {
        await using var natsAdmin = CreateNatsAdmin();
        var onboarding = natsAdmin.GetRequiredService<IComponentOnboardingService>();
        await onboarding.StartAsync(CancellationToken.None);
        try
        {
            var options = ConnectionFactory.GetDefaultOptions();
            options.Url = $"tls://127.0.0.1:{broker.Port}";
            options.Secure = true;
            options.AddCertificate(broker.LoadClientCertificate("acsserver"));
            using var connection = new ConnectionFactory().CreateConnection(options);
            var subject = "components.nats.administration.syncComponents.v1.syncComponentsRequestV1";

            var reply = connection.Request(subject, Encoding.UTF8.GetBytes("{\"componentIds\": 42"), 5000);

            Assert.False(string.IsNullOrEmpty(reply.Header["acp-error"]));
        }
        finally
        {
            await onboarding.StopAsync();
        }
    }

    /// <summary>
    /// The monitoring service pings "$SYS" at start and keeps the broker's statistics reply.
    /// </summary>
    [Fact]
    public async Task Monitoring_PingsTheSystemAccountAndAggregatesTheReply()
    {
        await using var natsAdmin = CreateNatsAdmin();
        var monitoring = natsAdmin.GetRequiredService<INatsBrokerMonitoringService>();
        var aggregation = (NatsBrokerTelemetryDataAggregationService)natsAdmin.GetRequiredService<INatsBrokerTelemetryDataAggregationService>();

        await monitoring.StartAsync(CancellationToken.None);
        for (var i = 0; i < 100 && !aggregation.AggregatedPingResponses.Any(); i++)
        {
            await Task.Delay(50);
        }

        await monitoring.StopAsync();
        var ping = Assert.Single(aggregation.AggregatedPingResponses);
        Assert.Equal("2.9.10", ping.Server.Version);
        Assert.True(ping.Statistics.NumberOfConnections >= 1);
    }
}

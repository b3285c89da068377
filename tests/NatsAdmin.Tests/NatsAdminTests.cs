using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.ComponentOnboarding;
using NatsAdmin.NatsBroker.Monitoring;
using NatsAdmin.NatsBroker.Monitoring.NatsSystem.Models;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1;
using Telvonex.Acs.ServiceApi.Services.NatsAdmin.SyncComponentsRequest.V1.Models;
using Xunit;

namespace NatsAdmin.Tests;

public class NatsAdminTests
{
    /// <summary>
    /// The components-sync job as the program joins it: the handler writes user.conf with the
    /// required users plus the requested components; with no broker to reload the reply is Failed.
    /// </summary>
    [Fact]
    public async Task SyncRequest_WritesUserConfAndReportsFailedReloadWithoutBroker()
    {
        var dataPath = Path.Combine(Path.GetTempPath(), "natsadmin-test-" + Guid.NewGuid().ToString("N"), "ComponentData");
        Directory.CreateDirectory(dataPath);
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AcsEnvironment:ACS_COMPONENT_DATA_PATH"] = dataPath,
            ["AcsEnvironment:ACS_NATS_BROKER_PORT"] = "1",
            ["AcsEnvironment:ACS_PORT_NUMBER_BASE"] = "29200",
            ["AcsEnvironment:ACS_CLIENT_CERTIFICATE_PATH"] = Path.Combine(dataPath, "missing.pem"),
            ["AcsEnvironment:ACS_CLIENT_PRIVATE_KEY_PATH"] = Path.Combine(dataPath, "missing.key"),
        }).Build();
        var services = new ServiceCollection().AddLogging();
        Program.AddNatsAdminServices(services, configuration);
        await using var provider = services.BuildServiceProvider();
        var handler = provider.GetRequiredService<IRequestHandler<ISyncComponentsRequestsChannelV1, SyncComponentsRequestV1, SyncComponentsReplyV1>>();

        var reply = await handler.HandleRequestAsync(new SyncComponentsRequestV1 { ComponentIds = ["telvonex_vmsapi", "lannetor"] }, CancellationToken.None);

        Assert.Equal(500, reply.ReplyStatus.StatusCode);
        Assert.Contains("reload", reply.ReplyStatus.StatusMessage);
        var userConf = Path.Join(dataPath, @"..\TELVONEX NATS Broker\user.conf");
        using var document = JsonDocument.Parse(File.ReadAllText(userConf));
        var users = document.RootElement.GetProperty("accounts").GetProperty("AccountForComponents").GetProperty("users")
            .EnumerateArray().Select(user => user.GetProperty("user").GetString()).ToList();
        Assert.Equal(["telvonex_vmsapi.component@natsbroker.localhost", "lannetor.component@natsbroker.localhost"], users);
        Assert.Equal("AccountForComponents", document.RootElement.GetProperty("system_account").GetString());
    }

    [Fact]
    public void Permissions_OnlyNatsAdminReachesSystemSubjectsAndOthersGetTheirExternalChannel()
    {
        var permissions = new ComponentPermissionsService(NullLogger<ComponentPermissionsService>.Instance);

        Assert.Contains("$SYS.>", permissions.GetPublishPermissions(ComponentId.NatsAdmin).Allow);
        Assert.Contains("$SYS.>", permissions.GetPublishPermissions(ComponentId.AcsServer).Deny);
        Assert.DoesNotContain("components.nats.administration.>", permissions.GetPublishPermissions(ComponentId.AcsServer).Deny);
        Assert.Contains("components.nats.administration.>", permissions.GetPublishPermissions(new ComponentId("lannetor")).Deny);
        Assert.Contains("external.lannetor.>", permissions.GetSubscribePermissions(new ComponentId("lannetor")).Allow);
        // An id that is no valid domain (dots, capitals) gets the defaults without an external channel.
        Assert.DoesNotContain(permissions.GetSubscribePermissions(new ComponentId("Bad.Id")).Allow, subject => subject.StartsWith("external."));
    }

    [Fact]
    public void PingAggregation_BrokerRestartDropsOlderPingsAndRatesCountFromServerStart()
    {
        var aggregation = new NatsBrokerTelemetryDataAggregationService(Options.Create(new NatsAppSettings()), NullLogger<NatsBrokerTelemetryDataAggregationService>.Instance);
        var start = new DateTimeOffset(2026, 1, 1, 0, 0, 0, TimeSpan.Zero);
        SystemPingReply Ping(DateTimeOffset serverStart, DateTimeOffset now, int sent) => new()
        {
            Server = new ServerInformation { CurrentDateAndTime = now },
            Statistics = new ServerStatistics { ServerStartDateAndTime = serverStart, Sent = new Throughput { NumberOfMessages = sent } }
        };

        Assert.Null(aggregation.AddPingToAggregation(Ping(start, start.AddHours(1), 10)));
        var baseline = aggregation.AddPingToAggregation(Ping(start, start.AddHours(2), 30));
        Assert.Equal(20, aggregation.CalculateTelemetryFromPing(Ping(start, start.AddHours(2), 30), baseline).AverageSentMessagesPerDay * 1 / 24, 6);

        // The broker restarted after the last ping: the history is dropped and the counters count from the new start.
        var restarted = Ping(start.AddHours(3), start.AddDays(1).AddHours(3), 48);
        Assert.Null(aggregation.AddPingToAggregation(restarted));
        Assert.Equal(48, aggregation.CalculateTelemetryFromPing(restarted, null).AverageSentMessagesPerDay, 6);
    }
}

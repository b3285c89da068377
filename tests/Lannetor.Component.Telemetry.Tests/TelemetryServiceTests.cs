using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;
using Lannetor.Component.Telemetry.Dto;
using Lannetor.Component.Telemetry.Exceptions;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Lannetor.Component.Telemetry.Tests;

public class TelemetryServiceTests : IDisposable
{
    private readonly string outbox = Path.Combine(Path.GetTempPath(), "lannetor-telemetry-tests-" + Guid.NewGuid().ToString("N"));

    public TelemetryServiceTests() => Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", outbox);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", null);
        if (Directory.Exists(outbox)) Directory.Delete(outbox, true);
    }

    private static TelemetryService CreateService(bool mayShare, TelemetryAggregationService? aggregation = null)
    {
        var service = new TelemetryService(NullLogger<TelemetryService>.Instance, aggregation ?? new TelemetryAggregationService())
        {
            AcsServerId = "acs-1",
            AamSiteId = "site-9",
        };
        service.Initialize(new ServerTelemetrySettingsDto { MayShareAnonymousData = mayShare, SessionId = "s", UserId = "u" }, "telvonex_lannetor", "key-" + Guid.NewGuid().ToString("N"), "1.0", CancellationToken.None, "acs-1");
        return service;
    }

    [Fact]
    public async Task FlushAggregations_SendsTheDueMetricWithServerIds()
    {
        var service = CreateService(mayShare: true);
        service.AggregateMessage(new TelemetryMessage(TelemetryMessageType.PagingStart, TelemetryAggregationInterval.Hourly, [new CountAggregation("Zone paging")]));
        service.AggregateMessage(new TelemetryMessage(TelemetryMessageType.PagingStart, TelemetryAggregationInterval.Hourly, [new CountAggregation("Zone paging", 2)]));

        await service.FlushAggregations([TelemetryAggregationInterval.Hourly]);

        var line = Assert.Single(Directory.GetFiles(outbox).SelectMany(File.ReadAllLines));
        Assert.Contains("\"Name\":\"PagingStart\"", line);
        Assert.Contains("\"Zone paging\":\"3\"", line);
        Assert.Contains("\"AcsServerId\":\"acs-1\"", line);
        Assert.Contains("\"AamSiteId\":\"site-9\"", line);
    }

    [Fact]
    public async Task WithoutConsent_NothingIsAggregatedOrSent()
    {
        var aggregation = new TelemetryAggregationService();
        var service = CreateService(mayShare: false, aggregation);

        service.AggregateMessage(new TelemetryMessage(TelemetryMessageType.PagingStart, TelemetryAggregationInterval.Daily, [new CountAggregation("x")]));
        service.SendTelemetry(TelemetryCategory.Config, "Connected", null);
        await service.FlushAsync(CancellationToken.None);

        Assert.False(service.IsTelemetryEnabled());
        Assert.Empty(aggregation.GetAggregatedMetrics());
        Assert.False(Directory.Exists(outbox));
    }

    [Fact]
    public void Aggregation_FlushesOnlyTheGivenIntervals_AndRefusesMixedTypesUnderOneLabel()
    {
        var aggregation = new TelemetryAggregationService();
        aggregation.Add(new TelemetryMessage(TelemetryMessageType.AcsAction, TelemetryAggregationInterval.Daily, [new AdditiveAggregation("seconds", 1.5)]));
        aggregation.Add(new TelemetryMessage(TelemetryMessageType.AcsAction, TelemetryAggregationInterval.Weekly, [new CountAggregation("runs")]));

        var due = aggregation.GetAndRemoveMetrics([TelemetryAggregationInterval.Daily]);

        Assert.Equal("1.5", aggregation.CreateCustomDimensions(Assert.Single(due))["seconds"]);
        Assert.Equal(TelemetryAggregationInterval.Weekly, Assert.Single(aggregation.GetAggregatedMetrics()).Key.Item1);
        Assert.Throws<TelemetryException>(() => aggregation.Add(new TelemetryMessage(TelemetryMessageType.AcsAction, TelemetryAggregationInterval.Weekly, [new AdditiveAggregation("runs", 2)])));
    }
}

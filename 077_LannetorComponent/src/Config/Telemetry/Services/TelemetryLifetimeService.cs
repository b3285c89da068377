/*
 * A hosted service that prepares telemetry when the host starts. At startup it fetches the
 * server's telemetry settings and server id, initializes the telemetry service with them, and
 * starts periodic aggregation only when sharing anonymous data is allowed. At shutdown it flushes
 * pending telemetry.
 */
using Lannetor.Component.Telemetry.Clients;
using Lannetor.Component.Config.AcsSystemInfo.Services;
using Lannetor.Component.Config.Telemetry.Clients;
using Lannetor.Component.Shared;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Config.Telemetry.Services;

public class TelemetryLifetimeService(ITelemetryService telemetryService,
    TelemetryAggregationTimerService telemetryAggregationTimerService,
    ITelemetryClient telemetryClient,
    IAcsSystemInfoService acsSystemInfoService,
    ILogger<TelemetryLifetimeService> logger) : IHostedService
{
    public async Task StartAsync(CancellationToken ct)
    {
        try
        {
            logger.LogInformation("Initializing telemetry service...");
            // The settings must be fetched before Initialize is called. Any failure in this block
            // is logged and swallowed, so host startup continues without telemetry instead of
            // failing.
            var telemetrySettings = await telemetryClient.GetServerTelemetrySettings(ct);
            var machineId = await acsSystemInfoService.GetServerIdAsync(ct);
            telemetryService.Initialize(telemetrySettings, "telvonex_lannetor", ComponentConfiguration.InstrumentationKey, ComponentConfiguration.ComponentVersion, ct, machineId);
            if (telemetrySettings.MayShareAnonymousData)
            {
                await telemetryAggregationTimerService.StartAsync(ct);
            }
            logger.LogInformation("Telemetry service initialized.");
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to initialize telemetry service. Telemetry will be unavailable.");
        }
    }

    public async Task StopAsync(CancellationToken ct)
    {
        // The flush runs even if initialization failed in StartAsync.
        await telemetryService.FlushAsync(ct);
    }
}

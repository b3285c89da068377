using Lannetor.Component.Core.Metrics.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.ServiceRegistrations;

/// <summary>
/// Registers the telemetry, aggregation and resource metric services as singletons, so each
/// container shares one instance of each.
/// </summary>
public static class TelemetryRegistrator
{
    public static IServiceCollection RegisterTelemetry(this IServiceCollection services)
    {
        // Registered by concrete type only, so it must be resolved as
        // TelemetryAggregationTimerService.
        services.AddSingleton<TelemetryAggregationTimerService>();
        services.AddSingleton<ITelemetryService, TelemetryService>();
        services.AddSingleton<ITelemetryAggregationService, TelemetryAggregationService>();
        services.AddSingleton<IResourceMetrics, ResourceMetrics>();

        return services;
    }
}

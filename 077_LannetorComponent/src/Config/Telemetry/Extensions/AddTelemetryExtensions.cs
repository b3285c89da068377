/*
 * Registers the telemetry services as singletons, plus TelemetryLifetimeService as a hosted
 * service that initializes telemetry at startup and flushes it at shutdown.
 */
using Lannetor.Component.Config.Telemetry.Services;
using Lannetor.Component.Core.Metrics.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.Telemetry.Extensions;

public static class AddTelemetryExtensions
{
    public static IServiceCollection AddTelemetry(this IServiceCollection collection)
    {
        // Registered by its concrete type, which is how TelemetryLifetimeService requests it.
        collection.AddSingleton<TelemetryAggregationTimerService>();
        collection.AddSingleton<ITelemetryService, TelemetryService>();
        collection.AddSingleton<ITelemetryAggregationService, TelemetryAggregationService>();
        collection.AddSingleton<IResourceMetrics, ResourceMetrics>();
        collection.AddHostedService<TelemetryLifetimeService>();

        return collection;
    }
}

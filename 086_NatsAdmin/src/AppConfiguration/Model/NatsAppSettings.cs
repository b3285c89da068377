/*
 * Binds NATS timing settings from configuration. Each property is tied to its key through a
 * private constant and keeps its initializer when that key is absent: three seconds for the
 * shutdown drain, one hour between broker pings, and a window of one to twenty-four hours for
 * throughput calculation.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace NatsAdmin.AppConfiguration.Model;

public sealed record NatsAppSettings
{
    /// <summary>
    /// Binding follows these key names, so renaming a property does not change which configuration
    /// entry feeds it.
    /// </summary>
    private const string ShutdownDrainTimeoutKey = "ShutdownDrainTimeout";

    private const string IntervalBetweenNatsBrokerPingsKey = "IntervalBetweenNatsBrokerPings";
    private const string MinimumTimeSpanForNatsBrokerThroughputCalculationKey = "MinimumTimeSpanForNatsBrokerThroughputCalculation";
    private const string MaximumTimeSpanForNatsBrokerThroughputCalculationKey = "MaximumTimeSpanForNatsBrokerThroughputCalculation";

    [ConfigurationKeyName(ShutdownDrainTimeoutKey)]
    public TimeSpan ShutdownDrainTimeout { get; init; } = TimeSpan.FromSeconds(3);

    [ConfigurationKeyName(IntervalBetweenNatsBrokerPingsKey)]
    public TimeSpan IntervalBetweenNatsBrokerPings { get; init; } = TimeSpan.FromHours(1);

    [ConfigurationKeyName(MinimumTimeSpanForNatsBrokerThroughputCalculationKey)]
    public TimeSpan MinimumTimeSpanForNatsBrokerThroughputCalculation { get; init; } = TimeSpan.FromHours(1);

    [ConfigurationKeyName(MaximumTimeSpanForNatsBrokerThroughputCalculationKey)]
    public TimeSpan MaximumTimeSpanForNatsBrokerThroughputCalculation { get; init; } = TimeSpan.FromHours(24);
}

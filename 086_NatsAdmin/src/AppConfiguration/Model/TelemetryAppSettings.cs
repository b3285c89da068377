/*
 * Binds telemetry settings from configuration: whether to send telemetry before closing, the
 * interval between sends (23 hours by default), a NATS server log tail line count (20 by default),
 * and one Azure instrumentation key for each deployment environment. Keys are given through
 * private constants, and each property keeps its initializer when its key is missing.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace NatsAdmin.AppConfiguration.Model;

public sealed record TelemetryAppSettings
{
    private const string SendTelemetryBeforeClosingKey = "SendTelemetryBeforeClosing";
    private const string IntervalBetweenSendingTelemetryKey = "IntervalBetweenSendingTelemetry";
    private const string NatsServerLogTailLineCountKey = "NatsServerLogTailLineCount";

    private const string AzureInstrumentationKeyForProductionKey = "AzureInstrumentationKeyForProduction";
    private const string AzureInstrumentationKeyForTestKey = "AzureInstrumentationKeyForTest";
    private const string AzureInstrumentationKeyForDevelopmentKey = "AzureInstrumentationKeyForDevelopment";

    /// <summary>
    /// Has no initializer, so it stays false unless configuration sets it.
    /// </summary>
    [ConfigurationKeyName(SendTelemetryBeforeClosingKey)]
    public bool SendTelemetryBeforeClosing { get; init; }

    [ConfigurationKeyName(IntervalBetweenSendingTelemetryKey)]
    public TimeSpan IntervalBetweenSendingTelemetry { get; init; } = TimeSpan.FromHours(23);

    [ConfigurationKeyName(NatsServerLogTailLineCountKey)]
    public int NatsServerLogTailLineCount { get; init; } = 20;

    /// <summary>
    /// There is one key per DeploymentEnvironment value, and each is read independently of the
    /// others.
    /// </summary>
    [ConfigurationKeyName(AzureInstrumentationKeyForProductionKey)]
    public Guid AzureInstrumentationKeyForProduction { get; init; } = Guid.Parse("00000000-0000-0000-0000-000000000000");

    [ConfigurationKeyName(AzureInstrumentationKeyForTestKey)]
    public Guid AzureInstrumentationKeyForTest { get; init; } = Guid.Parse("00000000-0000-0000-0000-000000000000");

    [ConfigurationKeyName(AzureInstrumentationKeyForDevelopmentKey)]
    public Guid AzureInstrumentationKeyForDevelopment { get; init; } = Guid.Parse("00000000-0000-0000-0000-000000000000");
}

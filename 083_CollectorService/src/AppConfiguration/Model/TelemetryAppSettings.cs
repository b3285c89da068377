/*
 * Holds telemetry settings bound from configuration: whether to send telemetry before closing, and
 * one Azure instrumentation key each for production, test and development.
 */
using Microsoft.Extensions.Configuration;

namespace CollectorService.AppConfiguration.Model;


public sealed record TelemetryAppSettings
{
    private const string SendTelemetryBeforeClosingKey = "SendTelemetryBeforeClosing";
    private const string AzureInstrumentationKeyForProductionKey = "AzureInstrumentationKeyForProduction";
    private const string AzureInstrumentationKeyForTestKey = "AzureInstrumentationKeyForTest";
    private const string AzureInstrumentationKeyForDevelopmentKey = "AzureInstrumentationKeyForDevelopment";
    
    [ConfigurationKeyName(SendTelemetryBeforeClosingKey)]
    public bool SendTelemetryBeforeClosing { get; init; }

    /// <summary>
    /// Each key keeps its initializer default when configuration lacks the entry, because the
    /// binder only sets properties whose keys are present; a present but non-GUID value makes
    /// binding fail.
    /// </summary>
    [ConfigurationKeyName(AzureInstrumentationKeyForProductionKey)]
    public Guid AzureInstrumentationKeyForProduction { get; init; } = Guid.Parse("00000000-0000-0000-0000-000000000001"); 

    [ConfigurationKeyName(AzureInstrumentationKeyForTestKey)]
    public Guid AzureInstrumentationKeyForTest { get; init; } = Guid.Parse("00000000-0000-0000-0000-000000000002");

    [ConfigurationKeyName(AzureInstrumentationKeyForDevelopmentKey)]
    public Guid AzureInstrumentationKeyForDevelopment { get; init; } = Guid.Parse("00000000-0000-0000-0000-000000000003");
}

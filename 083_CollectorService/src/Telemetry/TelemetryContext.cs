using CollectorService.AppConfiguration.Model;
using CollectorService.Common;
using CollectorService.Telemetry.Model;
using Telvonex.Telemetry;

namespace CollectorService.Telemetry;

/// <summary>
/// The telemetry context of the collector service: the server's settings and the instrumentation key
/// of the deployment environment.
/// </summary>
public class TelemetryContext(AcsEnvironment acsEnvironment, TelemetryAppSettings telemetryAppSettings, TelemetrySettingsModel telemetrySettingsModel) : ITelemetryContext
{
    public string InstrumentationKey => acsEnvironment.AcsDeploymentEnvironment switch
    {
        DeploymentEnvironment.Development => telemetryAppSettings.AzureInstrumentationKeyForDevelopment.ToString(),
        DeploymentEnvironment.Test => telemetryAppSettings.AzureInstrumentationKeyForTest.ToString(),
        _ => telemetryAppSettings.AzureInstrumentationKeyForProduction.ToString()
    };

    public string UserId => telemetrySettingsModel.UserId;

    public string SessionId => telemetrySettingsModel.SessionId;

    public string UserAgent => StringConstants.ComponentId;

    public string ProductVersion { get; } = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "Unknown version";

    public string OperatingSystem => Environment.OSVersion.VersionString;

    public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();

    public bool MessageLimiterActive => true;

    public int MessageLimiterMaxMessages => 150;

    public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);

    public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor() => [];
}

/*
 * Builds a name-to-value map of settings for the collector from four sources. Telemetry settings
 * decide the trace and log exporter lists and the user id, and the proxy helper supplies the HTTPS
 * proxy. The CloudStaging toggle picks stage or prod, and two ACS API calls supply the version
 * parts. A response that is not OK turns each of its values into "unknown" instead of failing the
 * whole map. For example, sharing allowed with staging gives traces "[file,
 * otlphttp/service-platform-collector-stage]" and logs
 * "[otlphttp/service-platform-collector-stage]", while no sharing gives "[file]" and "[nop]".
 */
using System.Threading;
using CollectorService.AppConfiguration.Model;
using CollectorService.Common;
using CollectorService.Communication.AcsCommunication;
using CollectorService.Communication.AcsCommunication.Model;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;
using Microsoft.Extensions.Options;

namespace CollectorService.Collector;

internal class CollectorConfigService : ICollectorConfigService
{
    private readonly FeatureToggles featureToggles;
    private readonly ITelemetrySettingsService telemetrySettingsService;
    private readonly IProxyHelper proxyHelper;
    private readonly IAcsCommunicationService acsCommunicationService;

    public CollectorConfigService(
        IOptions<FeatureToggles> featureTogglesOptions,
        ITelemetrySettingsService telemetrySettingsService,
        IProxyHelper proxyHelper,
        IAcsCommunicationService acsCommunicationService)
    {
        // The toggles are read once from the options here, so GetDeploymentEnvironment reports the
        // value seen at construction.
        this.featureToggles = featureTogglesOptions.Value;
        this.telemetrySettingsService = telemetrySettingsService;
        this.proxyHelper = proxyHelper;
        this.acsCommunicationService = acsCommunicationService;
    }

    public async Task<IDictionary<string, string>> GetEnvironmentConfigurationAsync(CancellationToken ct)
    {
        TelemetrySettingsModel telemetrySettings = this.telemetrySettingsService.GetTelemetrySettings();
        // The two API calls run one after the other, not in parallel, and both get the token. Any
        // exception they throw leaves this method, since only non-OK responses are mapped to
        // "unknown".
        ApiResponse<VersionDto> versionResponse = await this.acsCommunicationService.GetApiVersionAsync(ct);
        ApiResponse<SystemDto> systemInformationResponse = await this.acsCommunicationService.GetSystemInformationAsync(ct);

        return new Dictionary<string, string>
        {
            { "ACS_COLLECTOR_TRACE_EXPORTERS", this.GetCollectorTraceExporters(telemetrySettings) },
            { "ACS_COLLECTOR_LOGS_EXPORTERS", this.GetCollectorLogsExporters(telemetrySettings) },
            { "HTTPS_PROXY", this.proxyHelper.GetHttpsProxy() ?? string.Empty },
            { "ACS_DEPLOYMENT_ENVIRONMENT", this.GetDeploymentEnvironment() },
            { "ACS_VERSION_MAJOR", GetAcsVersionMajor(versionResponse) },
            { "ACS_VERSION_MINOR", GetAcsVersionMinor(versionResponse) },
            { "ACS_VERSION_FULL", GetAcsVersionFull(systemInformationResponse) },
            { "ACS_USER_ID", GetUserId(telemetrySettings) },
        };
    }

    private static string GetAcsVersionFull(ApiResponse<SystemDto> systemInformationResponse)
    {
        if (!systemInformationResponse.IsOk)
        {
            return "unknown";
        }

        var systemInformation = systemInformationResponse.ResponseData;
        return systemInformation.ServerDisplayVersion;
    }

    /// <summary>
    /// Major and minor both come from the same version response, so one failed call makes both
    /// "unknown".
    /// </summary>
    private static string GetAcsVersionMinor(ApiResponse<VersionDto> versionResponse)
    {
        if (!versionResponse.IsOk)
        {
            return "unknown";
        }

        VersionDto version = versionResponse.ResponseData;
        return $"{version.ProductMinor}";
    }

    private static string GetUserId(TelemetrySettingsModel telemetrySettings)
    {
        return telemetrySettings.UserId;
    }

    private static string GetAcsVersionMajor(ApiResponse<VersionDto> versionResponse)
    {
        if (!versionResponse.IsOk)
        {
            return "unknown";
        }

        VersionDto version = versionResponse.ResponseData;
        return $"{version.ProductMajor}";
    }

    private string GetDeploymentEnvironment()
    {
        return this.featureToggles.CloudStaging
            ? "stage"
            : "prod";
    }

    /// <summary>
    /// Traces always go to the file exporter; the cloud exporter for the current environment is
    /// appended only when anonymous data may be shared.
    /// </summary>
    private string GetCollectorTraceExporters(TelemetrySettingsModel telemetrySettings)
    {
        if (!telemetrySettings.MayShareAnonymousData)
        {
            return $"[{GetFileExporters()}]";
        }

        string environment = this.GetDeploymentEnvironment();
        return $"[{GetFileExporters()}, {GetCloudExporters(environment)}]";
    }

    /// <summary>
    /// Logs have no file exporter: without sharing consent the list holds only nop.
    /// </summary>
    private string GetCollectorLogsExporters(TelemetrySettingsModel telemetrySettings)
    {
        if (!telemetrySettings.MayShareAnonymousData)
        {
            return "[nop]";
        }

        string environment = this.GetDeploymentEnvironment();
        return $"[{GetCloudExporters(environment)}]";
    }

    private static string GetFileExporters()
    {
        return "file";
    }

    private static string GetCloudExporters(string environment)
    {
        return $"otlphttp/service-platform-collector-{environment}";
    }
}

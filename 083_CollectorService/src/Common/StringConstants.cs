/*
 * Shared names, file names, registry key paths and a port offset for the service. Const members
 * are copied into calling code at compile time, while the two expression-bodied properties return
 * their literal on each read.
 */
namespace CollectorService.Common;

internal static class StringConstants
{
    public const string ComponentId = "OpenTelemetry-Collector";
    public const string CollectorExecutableFileName = "otel-collector.exe";
    public const string CollectorServiceName = "Vendor OpenTelemetry Collector Service";
    public const string CollectorConfigurationFileName = "collector-conf.yaml";
    public const string ConfigurationFileParameter = "-ConfigurationFile";
    public static string RegistryBaseAddressForAcs => @"Software\Telvonex Communications\PribeVo Server";
    public static string HttpClientForAcsApi => "ACS API Collector HTTP Client";
    public const int MonitoringPortOffset = 45;
    public const string RegistryBaseAddressForFeatureToggles = @"Software\Microsoft\.NETFramework\AppContext";
}

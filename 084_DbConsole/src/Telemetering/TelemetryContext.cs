/*
 * Supplies the fixed values that telemetry reports for DbConsole. These are the instrumentation
 * key, user id, a session id, version and product strings, the operating system, and message
 * limiter settings of 150 messages per minute. All of them are computed once in the constructor.
 * ProgramVersion and ProductName are stored in CustomProperties rather than in fields. The version
 * and user id are read only on Windows. In debug builds on other platforms they become null and
 * then "Unknown".
 */
using System.Runtime.InteropServices;
using CA.Core.Environments;
using CA.Core.Telemetering;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Telemetry;

namespace DbConsole.Telemetering;

[SingleInstance]
internal class TelemetryContext : ITelemetryContext
{
    private readonly IInstrumentationKeyService instrumentationKeyService;

    public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();

    public TelemetryContext(IInstrumentationKeyService instrumentationKeyService)
    {
        this.instrumentationKeyService = instrumentationKeyService;

        // The version is read before the key because GetInstrumentationKey chooses the environment
        // from it.
        var applicationVersion = GetFileVersionInfoOrDefault();
        var userId = GetUserIdOrDefault();

        InstrumentationKey = GetInstrumentationKey(applicationVersion);
        UserId = GetValueOrUnknown(userId);
        // A new GUID is made each time this context is constructed.
        SessionId = Guid.NewGuid().ToString();
        // When no version can be read, this becomes "Unknown DbConsole", and UserAgent becomes
        // "TELVONEX Camera Station DbConsole Unknown DbConsole".
        ProductVersion = GetValueOrUnknown(applicationVersion?.ProductVersion) + " DbConsole";
        ProgramVersion = GetValueOrUnknown(applicationVersion?.ProductVersion);
        ProductName = "TELVONEX Camera Station DbConsole";
        UserAgent = ProductName + " " + ProductVersion;
        OperatingSystem = Environment.OSVersion.ToString();
    }

    public string InstrumentationKey { get; }

    public string UserId { get; }

    public string SessionId { get; }

    public string UserAgent { get; }

    public string ProductVersion { get; }

    public string OperatingSystem { get; }

    public bool MessageLimiterActive => true;

    public int MessageLimiterMaxMessages => 150;

    public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);

    /// <summary>
    /// Reads from CustomProperties, so removing the "ProgramVersion" key from that dictionary makes
    /// this property return null.
    /// </summary>
    public string ProgramVersion
    {
        get => CustomProperties.TryGetValue(nameof(ProgramVersion), out var programVersion) ? programVersion : null;
        // The setter is private and init-only, so only the constructor writes these entries.
        private init => CustomProperties[nameof(ProgramVersion)] = value;
    }

    public string ProductName
    {
        get => CustomProperties.TryGetValue(nameof(ProductName), out var productName) ? productName : null;
        private init => CustomProperties[nameof(ProductName)] = value;
    }

    public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor()
    {
        return null;
    }

    /// <summary>
    /// On Windows the version comes from the main module's file. Debug builds on other platforms
    /// get null. Release builds on other platforms throw PlatformNotSupportedException, which is
    /// caught here, logged as a warning and turned into null, along with any other exception that
    /// IsNotFatal accepts.
    /// </summary>
    private static System.Diagnostics.FileVersionInfo GetFileVersionInfoOrDefault()
    {
        try
        {
            string fileName;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                fileName = GetFileNameOrDefault();
            }
            else if (Build.IsDebug)
            {
                return null;
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            return System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Unable to get version information, exception: {e}");
            return null;
        }
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static string GetFileNameOrDefault()
    {
        return System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
    }

    /// <summary>
    /// Unlike the version lookup, this has no catch. A release build on a non-Windows platform
    /// throws out of the constructor.
    /// </summary>
    private static string GetUserIdOrDefault()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return RegistryHelper.GetRegistryStringValueOrDefault(RegistryLocation.UserId);
        }

        if (Build.IsDebug)
        {
            return null;
        }

        throw new PlatformNotSupportedException();
    }

    /// <summary>
    /// Debug builds always use Development. Release builds use Production when the major version is
    /// above zero, Test when only the minor version is, and Development otherwise. So 0.3 maps to
    /// Test and 0.0 maps to Development.
    /// </summary>
    private string GetInstrumentationKey(System.Diagnostics.FileVersionInfo version)
    {
        if (!Build.IsDebug)
        {
            if (version.ProductMajorPart > 0)
            {
                return instrumentationKeyService.GetInstrumentationKey(DeploymentEnvironment.Production);
            }

            if (version.ProductMinorPart > 0)
            {
                return instrumentationKeyService.GetInstrumentationKey(DeploymentEnvironment.Test);
            }
        }

        return instrumentationKeyService.GetInstrumentationKey(DeploymentEnvironment.Development);
    }

    /// <summary>
    /// Null or empty input becomes "Unknown".
    /// </summary>
    private static string GetValueOrUnknown(string value)
    {
        return !string.IsNullOrEmpty(value) ? value : "Unknown";
    }
}

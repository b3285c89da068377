using Telvonex.Telemetry;

using Microsoft.Extensions.Options;

using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common;
using NatsAdmin.Telemetry.Model;

namespace NatsAdmin.Telemetry;

/// <summary>
/// The telemetry context for the NATS admin services.
/// </summary>
public class TelemetryContext : ITelemetryContext
{
    private readonly Lazy<string> lazyInstrumentationKey;

    /// <summary>
    /// Initializes a new instance of the <see cref="TelemetryContext" /> class.
    /// </summary>
    /// <param name="acsEnvironment">The ACS environment.</param>
    /// <param name="telemetryAppSettings">The telemetry application settings.</param>
    /// <param name="telemetrySettingsModel">The telemetry settings model.</param>
    public TelemetryContext(IOptions<AcsEnvironment> acsEnvironment, IOptions<TelemetryAppSettings> telemetryAppSettings, TelemetrySettingsModel telemetrySettingsModel)
    {
        // Resolved on first access, so the options values are read only when the key is actually
        // needed.
        this.lazyInstrumentationKey = new Lazy<string>(() => { return GetInstrumentationKey(acsEnvironment, telemetryAppSettings); });
        this.SessionId = telemetrySettingsModel.SessionId;
        this.UserId = telemetrySettingsModel.UserId;
        this.UserAgent = ComponentId.NatsAdmin.Id;
        // Falls back to the fixed text when there is no entry assembly or it has no version, as
        // when hosted by unmanaged code.
        this.ProductVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "Unknown version";
        this.OperatingSystem = Environment.OSVersion.VersionString;
    }

    /// <summary>
    /// Gets the instrumentation key.
    /// </summary>
    /// <value>
    /// The instrumentation key.
    /// </value>
    public string InstrumentationKey => lazyInstrumentationKey.Value;

    /// <summary>
    /// Gets the user identifier.
    /// </summary>
    public string UserId { get; }

    /// <summary>
    /// Gets the session identifier.
    /// </summary>
    public string SessionId { get; }

    /// <summary>
    /// Gets the user agent.
    /// </summary>
    public string UserAgent { get; }

    /// <summary>
    /// Gets the product version.
    /// </summary>
    public string ProductVersion { get; }

    /// <summary>
    /// Gets the operating system.
    /// </summary>
    /// <value>
    /// The operating system.
    /// </value>
    public string OperatingSystem { get; }

    /// <summary>
    /// Gets a value indicating whether message limiter is active; otherwise, <c>false</c>.
    /// </summary>
    /// <value>
    ///   <c>true</c> if message limiter is active; otherwise, <c>false</c>.
    /// </value>
    public bool MessageLimiterActive => true;

    /// <summary>
    /// Gets the maximum amount of messages the limiter supports to be sent with the given time span.
    /// </summary>
    /// <value>
    /// The message limiter maximum messages.
    /// </value>
    public int MessageLimiterMaxMessages => 150;

    /// <summary>
    /// Gets the time span that messages can be pending to be sent to Application Insights.
    /// </summary>
    /// <value>
    /// The message limiter overtime span.
    /// </value>
    public TimeSpan MessageLimiterOvertimeSpan => TimeSpan.FromMinutes(1);

    /// <summary>
    /// Gets the custom properties, which can be attached to the common properties.
    /// </summary>
    /// <value>
    /// The custom properties.
    /// </value>
    public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();

    /// <summary>
    /// <inheritdoc cref="ITelemetryContext.GetCustomExtendedTelemetryProcessor" />
    /// </summary>
    public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor() => [];

    /// <summary>
    /// Any environment other than Development or Test, including unset or unknown values, gets the
    /// production key.
    /// </summary>
    private static string GetInstrumentationKey(IOptions<AcsEnvironment> acsEnvironment, IOptions<TelemetryAppSettings> telemetryAppSettings)
    {
        switch (acsEnvironment.Value.AcsDeploymentEnvironment)
        {
            case DeploymentEnvironment.Development:
                return telemetryAppSettings.Value.AzureInstrumentationKeyForDevelopment.ToString();

            case DeploymentEnvironment.Test:
                return telemetryAppSettings.Value.AzureInstrumentationKeyForTest.ToString();

            default:
                return telemetryAppSettings.Value.AzureInstrumentationKeyForProduction.ToString();
        }
    }
}

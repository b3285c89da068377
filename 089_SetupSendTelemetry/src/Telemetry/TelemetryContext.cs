/*
 * Supplies the telemetry client with per-run settings. It picks the instrumentation key for the
 * environment that VersionEnvironment derives from the version string and creates a new session
 * GUID. It also sets the OS text, user agent and product version, and adds ProductName as a custom
 * property. The message limiter is capped at 150 messages per one-minute span.
 */
namespace Setup.SendTelemetry.Telemetry;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Telvonex.Telemetry;
using Information;

[RequiresUnreferencedCode("Application.Insights can break when trimming.")]
internal class TelemetryContext : ITelemetryContext
{
    private const string ProgramName = "MSI";

    private static readonly Dictionary<Environments, string> InstrumentationKeysPerEnvironment = new()
    {
        { Environments.Development, "<development-instrumentation-key>" },
        { Environments.Testing, "<testing-instrumentation-key>" },
        { Environments.Production, "<production-instrumentation-key>" },
    };

    public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();

    public TelemetryContext(string detailedVersion, string userId, string productName, string version)
    {
        // An environment missing from the table throws KeyNotFoundException here, which in Program
        // ends up in the logged catch.
        this.InstrumentationKey = InstrumentationKeysPerEnvironment[VersionEnvironment.GetEnvironmentFromVersion(version)];
        this.SessionId = Guid.NewGuid().ToString();
        this.OperatingSystem = Environment.OSVersion.ToString();
        // Product name "App" with detailed version "1.2.3" gives the user agent "App 1.2.3" and
        // the product version "1.2.3 MSI".
        this.UserAgent = string.Format(CultureInfo.InvariantCulture, "{0} {1}", productName, detailedVersion);
        this.UserId = userId;
        this.ProductVersion = detailedVersion + " MSI";
        this.CustomProperties.Add(TelemetryProperty.ProductName.ToString(), productName);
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

    public IExtendedTelemetryProcessor[] GetCustomExtendedTelemetryProcessor() => null;
}

namespace Setup.SendTelemetry.Information;

using System.Runtime.InteropServices;

internal static class NetLookup
{
    /// <summary>
    /// The .NET runtime this program runs on, e.g. ".NET 10.0.1".
    /// </summary>
    public static string GetNetVersion() => RuntimeInformation.FrameworkDescription;
}

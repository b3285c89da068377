namespace Setup.SendTelemetry.Information;

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.Json;
using Setup.CustomActions.Data;

internal static class TelemetryInfo
{
    /// <summary>
    /// The file the setup's SaveTelemetryData wrote; SETUP_TELEMETRY_DATA names it, else TelemetryData.json in the
    /// temp folder.
    /// </summary>
    public static string TelemetryDataFilePath =>
        Environment.GetEnvironmentVariable("SETUP_TELEMETRY_DATA") is { Length: > 0 } path ? path : Path.Combine(Path.GetTempPath(), "TelemetryData.json");

    [RequiresUnreferencedCode("Deserialization using System.Text.Json can break when trimming.")]
    public static TelemetryData LoadTelemetryInfo(LogBase logger)
    {
        string path = TelemetryDataFilePath;
        logger.Log($"Reading telemetry data from '{path}'");
        return JsonSerializer.Deserialize<TelemetryData>(File.ReadAllText(path));
    }
}

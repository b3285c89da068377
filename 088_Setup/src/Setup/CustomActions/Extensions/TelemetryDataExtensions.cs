using System.IO;
using Newtonsoft.Json;
using Setup.CustomActions.Data;

namespace Setup.CustomActions.Extensions
{
    public static class TelemetryDataExtensions
    {
        /// <summary>Writes the data as JSON, the file SendTelemetry reads.</summary>
        public static void ToJson(this TelemetryData telemetryData, string filePath)
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(telemetryData, Formatting.Indented));
        }
    }
}

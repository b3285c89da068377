namespace CA.Core.Configuration.Private
{
    using CA.Core.ConfigurationSheets;
    using CA.Core.Telemetering;

    /// <summary>
    /// Whether the program sends telemetry.
    /// </summary>
    internal class TelemetryXmlCreator : ITelemetryXmlCreator
    {
        public ConfigurationSheetSection Generate(ConfigurationSheet document)
        {
            return document.AddSection("Telemetry")
                .AddSetting("Telemetry enabled", ConfigurationSheetUtilities.BoolToYesNo(Telemetry.IsEnabled));
        }
    }
}

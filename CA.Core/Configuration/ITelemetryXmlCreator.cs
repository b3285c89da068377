namespace CA.Core.Configuration
{
    using CA.Core.ConfigurationSheets;

    /// <summary>
    /// Writes whether telemetry is sent to a configuration sheet.
    /// </summary>
    public interface ITelemetryXmlCreator
    {
        ConfigurationSheetSection Generate(ConfigurationSheet document);
    }
}

namespace CA.Core.Configuration
{
    using CA.Core.ConfigurationSheets;

    /// <summary>
    /// Writes the development features (feature toggles) and their states to a configuration sheet.
    /// </summary>
    public interface IFeatureToggleXmlCreator
    {
        ConfigurationSheetSection Generate(ConfigurationSheet document);
    }
}

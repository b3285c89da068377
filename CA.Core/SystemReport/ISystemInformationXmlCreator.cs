namespace CA.Core.SystemReport
{
    using CA.Core.ConfigurationSheets;

    /// <summary>
    /// Writes the computer and program information (the "General" section) to a configuration sheet.
    /// </summary>
    public interface ISystemInformationXmlCreator
    {
        /// <param name="applicationCulture">The program's UI culture, e.g. "en-US".</param>
        ConfigurationSheetSection Generate(ConfigurationSheet document, string applicationCulture);
    }
}

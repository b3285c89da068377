namespace CA.Core.Localization
{
    using System.Globalization;

    /// <summary>
    /// The culture the programs show their texts in; set by ILocalizationService at start.
    /// </summary>
    public static class Cultures
    {
        public static CultureInfo UICulture { get; set; } = CultureInfo.CurrentUICulture;
    }
}

namespace ExternalApi.AcsApi.Services.WebPages
{
    /// <summary>
    /// List of possible web page types.
    /// </summary>
    public enum WebPageType
    {
        /// <summary>Used as a placeholder value.</summary>
        Undefined,
        /// <summary>Tab.</summary>
        Tab,
        /// <summary>Configuration item.</summary>
        ConfigurationItem,
        /// <summary>View item.</summary>
        ViewItem,
        /// <summary>Dialog.</summary>
        Dialog
    }
}

namespace Client.Tabs.Settings
{
    /// <summary>
    /// The set of possible identifiers for back navigation handling.
    /// IMPORTANT: Do not modify existing values and always append new ones.
    /// Otherwise tab information for back navigation will become invalid.
    /// </summary>
    public enum TabIdentifier
    {
        /// <summary>
        /// Marks tabs that take no part in back navigation.
        /// </summary>
        Ignore = 0,
        LiveView = 1,
        Recordings = 2,
        Logs = 3,
        Hotkeys = 4,
        Configuration = 5,
        SmartSearch = 6,
        ExternalData = 7,
        ComponentWebPage = 8,
        DeviceWebPage = 9,
        WebPage = 10,
        Export = 11,
        ExternalEvents = 12,
        Management = 13,
        LicensePlate = 14,
        PluginWebPage = 15,
        EventSearch = 16
    }
}

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Themes
{
    /// <summary>
    /// Contains style keys as static properties. 
    /// Prevents mistakes due to typos and guards against style key changes.
    /// </summary>
    internal static class ConfigureCameraStyles
    {
        /// <summary>The list item template when the list is not in a focused. The item should show it is selected, but not the same way as if the list box was focused.</summary>
        public static string PluginListViewItemNoSelectionStyleKey => nameof(PluginListViewItemNoSelectionStyleKey);

        /// <summary>Plugin list view item that is put in the PluginButton's content presenter.</summary>
        public static string PluginListViewItemStyleKey => nameof(PluginListViewItemStyleKey);

        /// <summary>Plugin title style for the PluginListViewItem.</summary>
        public static string PluginTitleStyleKey => nameof(PluginTitleStyleKey);

        /// <summary>Plugin subtitle style for the PluginListViewItem.</summary>
        public static string PluginSubTitleStyleKey => nameof(PluginSubTitleStyleKey);

        /// <summary>Plugin description style for the PluginListViewItem.</summary>
        public static string PluginDescriptionStyleKey => nameof(PluginDescriptionStyleKey);

        /// <summary>Plugin title image style for the PluginListViewItem.</summary>
        public static string PluginTitleImageStyleKey => nameof(PluginTitleImageStyleKey);

        /// <summary>Style for plugin snapshot.</summary>
        public static string PluginSnapshotStyle => nameof(PluginSnapshotStyle);
    }
}

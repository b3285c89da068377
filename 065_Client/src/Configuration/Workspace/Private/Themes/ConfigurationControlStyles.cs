/*
 * Names the resource keys used to look up the configuration view's styles, brushes, colors and
 * data templates, each returned as a constant string from a static property. Each key must match
 * the name of its resource exactly, since a lookup with any other string finds nothing.
 */
namespace Client.Configuration.Workspace.Private.Themes
{
    public static class ConfigurationControlStyles
    {
        /// <summary>
        /// Keys for the list item and menu item styles and for the backgrounds of the search area,
        /// the view and its controls.
        /// </summary>
        public static string HyperLinkListItemStyle => "HyperLinkListItemStyle";
        public static string HideMenuItemStyleKey => "HideMenuItemStyleKey";
        public static string SearchBackgroundKey => "ConfigurationSearchBackgroundKey";
        public static string BackgroundKey => "ConfigurationBackgroundKey";
        public static string ControlBackgroundKey => "ConfigurationControlBackgroundKey";

        /// <summary>
        /// Keys for the snapshot-or-icon style and for the cell templates of the name, address,
        /// manufacturer, MAC address and model columns.
        /// </summary>
        public static string ConfigurationSnapshotOrIconStyle => "ConfigurationSnapshotOrIconStyle";
        public static string CameraSnapshotOrIconTemplateKey => "ConfigurationCameraSnapshotOrIconTemplateKey";
        public static string CameraNameColumnTemplateKey => "ConfigurationCameraNameColumnTemplateKey";
        public static string AddressColumnTemplateKey => "ConfigurationAddressColumnTemplateKey";
        public static string ManufacturerColumnTemplateKey => "ConfigurationManufacturerColumnTemplateKey";
        public static string MacAddressColumnTemplateKey => "ConfigurationMacAddressColumnTemplateKey";
        public static string ModelColumnTemplateKey => "ConfigurationModelColumnTemplateKey";

        /// <summary>
        /// Border and background keys for the navigation pane and its groups.
        /// </summary>
        public static string NavigationBorderBrushKey => "ConfigurationNavigationBorderBrushKey";
        public static string ConfigurationGroupBorderBrushKey => "ConfigurationGroupBorderBrushKey";
        public static string NavigationGroupBorderBrushKey => "ConfigurationNavigationGroupBorderBrushKey";
        public static string NavigationBackgroundKey => "ConfigurationNavigationBackgroundKey";

        public static string MainColorKey => "ConfigurationMainColorKey";

        /// <summary>
        /// Text style keys for titles, the beta marker, group boxes and subtitles.
        /// </summary>
        public static string TitleStyleKey => "ConfigurationTitleStyleKey";
        public static string BetaStyleKey => "ConfigurationBetaStyleKey";
        public static string GroupBoxStyleKey => "ConfigurationTextStyleKeyGroupBoxStyleKey";
        public static string ConfigurationSubTitleStyleKey => "ConfigurationSubTitleStyleKey";

        /// <summary>
        /// Three list box styles: a base style and variants with and without grouping.
        /// </summary>
        public static string ListBoxStyleKey => "ConfigurationListBoxStyleKey";
        public static string ListBoxGroupStyleKey => "ConfigurationListBoxGroupStyleKey";
        public static string ListBoxNoGroupStyleKey => "ConfigurationListBoxNoGroupStyleKey";

        public static string ContentStyleKey => "ConfigurationContentStyleKey";

        /// <summary>
        /// Key of the template applied to the grid splitter.
        /// </summary>
        public static string GridSplitterTemplate => "ConfigurationGridSplitterTemplate";
    }
}

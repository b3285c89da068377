/*
 * Holds the string keys that configuration views use to look up styles, templates, brushes and a
 * color from resources, so code and markup can share one name per resource. Each member is a
 * static expression-bodied property that returns a fixed literal, so there is no state and no
 * order of use.
 */
namespace Client.Configuration.Tab.Private.Themes
{
	/// <summary>
	/// Configuration Control styles keys.
	/// </summary>
	public static class ConfigurationControlStyles
	{
		/// <summary>
		/// A key only works while a resource is defined under the same string, so changing a value
		/// here means changing that resource's key too. These first two values carry no
		/// Configuration prefix, unlike most of the keys that follow.
		/// </summary>
		public static string HyperLinkListItemStyle => "HyperLinkListItemStyle";
		public static string HideMenuItemStyleKey => "HideMenuItemStyleKey";
		public static string SearchBackgroundKey => "ConfigurationSearchBackgroundKey";
		public static string BackgroundKey => "ConfigurationBackgroundKey";
		public static string ConfigurationSnapshotOrIconStyle => "ConfigurationSnapshotOrIconStyle";
		public static string CameraSnapshotOrIconTemplateKey => "ConfigurationCameraSnapshotOrIconTemplateKey";
		/// <summary>
		/// The six column template keys from here on each name one data template per list column,
		/// and each value is its property name with a Configuration prefix.
		/// </summary>
		public static string CameraNameColumnTemplateKey => "ConfigurationCameraNameColumnTemplateKey";
		public static string AddressColumnTemplateKey => "ConfigurationAddressColumnTemplateKey";
		public static string ManufacturerColumnTemplateKey => "ConfigurationManufacturerColumnTemplateKey";
		public static string MacAddressColumnTemplateKey => "ConfigurationMacAddressColumnTemplateKey";
		public static string ModelColumnTemplateKey => "ConfigurationModelColumnTemplateKey";
		public static string PtzTypeColumnTemplateKey => "ConfigurationPtzTypeColumnTemplateKey";
		public static string NavigationBorderBrushKey => "ConfigurationNavigationBorderBrushKey";
		public static string ConfigurationGroupBorderBrushKey => "ConfigurationGroupBorderBrushKey";
		public static string NavigationGroupBorderBrushKey => "ConfigurationNavigationGroupBorderBrushKey";
		public static string NavigationBackgroundKey => "ConfigurationNavigationBackgroundKey";
		public static string MainColorKey => "ConfigurationMainColorKey";

		// ContentControl styles
		public static string TitleStyleKey => "ConfigurationTitleStyleKey";
		public static string BetaStyleKey => "ConfigurationBetaStyleKey";
		public static string GroupBoxStyleKey => "ConfigurationTextStyleKeyGroupBoxStyleKey";
		public static string ConfigurationSubTitleStyleKey => "ConfigurationSubTitleStyleKey";
		public static string ListBoxStyleKey => "ConfigurationListBoxStyleKey";
		public static string ListBoxGroupStyleKey => "ConfigurationListBoxGroupStyleKey";
		public static string ListBoxNoGroupStyleKey => "ConfigurationListBoxNoGroupStyleKey";
		public static string ContentStyleKey => "ConfigurationContentStyleKey";
	}
}

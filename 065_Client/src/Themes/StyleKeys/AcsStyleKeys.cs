/*
 * Style resource keys, each returning its own property name through nameof so the key text matches
 * the name exactly and changes with any rename. Blank lines only group related keys and have no
 * effect on lookup.
 */
namespace Client.Themes.StyleKeys
{
    public static class AcsStyleKeys
    {
        public static string ChromeDialogStyle => nameof(ChromeDialogStyle);
        public static string ChromeWindowStyle => nameof(ChromeWindowStyle);

        /// <summary>
        /// Keys here ending in StyleKey keep that suffix in their text, e.g. "DarkSectionStyleKey",
        /// so an entry named "DarkSection" would not match.
        /// </summary>
        public static string DarkSectionStyleKey => nameof(DarkSectionStyleKey);
        public static string SelectedThemeStyleKey => nameof(SelectedThemeStyleKey);
        public static string LightSectionStyleKey => nameof(LightSectionStyleKey);
        public static string TimelineFilterPopupStyle => nameof(TimelineFilterPopupStyle);

        /// <summary>
        /// Each Configuration text level has its own string, so Title, SubTitle and SubSubTitle
        /// need three distinct dictionary entries.
        /// </summary>
        public static string CameraStatusTextStyle => nameof(CameraStatusTextStyle);
        public static string ConfigurationBetaStyle => nameof(ConfigurationBetaStyle);
        public static string ConfigurationInfoTextStyle => nameof(ConfigurationInfoTextStyle);
        public static string ConfigurationMainInfoTextStyle => nameof(ConfigurationMainInfoTextStyle);
        public static string ConfigurationSnapshotOrIconStyle => nameof(ConfigurationSnapshotOrIconStyle);
        public static string ConfigurationSubSubTitleStyle => nameof(ConfigurationSubSubTitleStyle);
        public static string ConfigurationCardTitleStyle => nameof(ConfigurationCardTitleStyle);
        /// <summary>
        /// Sits among the Configuration keys but carries no prefix; its key is just
        /// "BoldTextStyle".
        /// </summary>
        public static string BoldTextStyle => nameof(BoldTextStyle);
        public static string ConfigurationSubTitleStyle => nameof(ConfigurationSubTitleStyle);
        public static string ConfigurationTitleStyle => nameof(ConfigurationTitleStyle);
        public static string ConfigurationPageContentStyle => nameof(ConfigurationPageContentStyle);
        
        
        public static string DataContextMenuItemStyle => nameof(DataContextMenuItemStyle);
        public static string EditableTextBoxBorderStyle => nameof(EditableTextBoxBorderStyle);
        /// <summary>
        /// Differs in text from MenuItemViewModelStyle below, so each needs its own entry.
        /// </summary>
        public static string HiddenOnDisabledMenuItemViewModelStyle => nameof(HiddenOnDisabledMenuItemViewModelStyle);        
        public static string HyperLinkInYellowBorderStyle => nameof(HyperLinkInYellowBorderStyle);
        public static string InfoTextStyle => nameof(InfoTextStyle);
        public static string KeepCurrentValueComboboxStyle => nameof(KeepCurrentValueComboboxStyle);
        public static string ListViewGroupStyle => nameof(ListViewGroupStyle);
        public static string ListViewItemConnectedToViewModelStyle => nameof(ListViewItemConnectedToViewModelStyle);
        public static string MenuItemViewModelStyle => nameof(MenuItemViewModelStyle);
        public static string WizardTitleStyle => nameof(WizardTitleStyle);

        public static string TreeViewItemContainerStyleKey => nameof(TreeViewItemContainerStyleKey);
        public static string ListViewTreeItemContainerStyleKey => nameof(ListViewTreeItemContainerStyleKey);

        /// <summary>
        /// The border and the text of a camera title use two separate keys.
        /// </summary>
        public static string CameraTitleBorderStyle => nameof(CameraTitleBorderStyle);
        public static string CameraTitleTextStyle => nameof(CameraTitleTextStyle);
    }
}

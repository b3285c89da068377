/*
 * Names the resource keys for discovery header styles and editable list text box styles.
 */
namespace Client.Configuration.Discovery.Private.Themes
{
    public static class DiscoveryStyles
    {
        public static string HeaderStyleKey => "HeaderStyleKey";
        public static string HeaderInverseStyleKey => "HeaderInverseStyleKey";
        public static string EditableTextBoxInListViewStyle => "EditableTextBoxInListViewStyle";
    }
}

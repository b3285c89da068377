/*
 * Exposes the resource keys of the discovery views' styles, each key equal to its property name.
 */
namespace Client.Discovery.Private.Themes
{
    public static class DiscoveryStyles
    {
        public static string HeaderStyleKey => "HeaderStyleKey";

        public static string HeaderInverseStyleKey => "HeaderInverseStyleKey";

        public static string EditableTextBoxInListViewStyle => "EditableTextBoxInListViewStyle";
    }
}

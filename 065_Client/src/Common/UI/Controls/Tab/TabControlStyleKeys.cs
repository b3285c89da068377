/*
 * Resource key names for the tab item style and the tab control style.
 */
namespace Client.Common.UI.Controls.Tab
{
    public static class TabControlStyleKeys
    {
        public static string TabItemStyleKey => "TabItemStyleKey";
        public static string TabControlStyleKey => "TabControlStyleKey";
    }
}

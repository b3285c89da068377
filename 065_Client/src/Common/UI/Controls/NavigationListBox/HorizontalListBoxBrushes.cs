/*
 * Resource key strings for the brushes of the horizontal navigation list box, one for each visual
 * state: normal, mouse over, selected, navigated and highlighted. Callers look brushes up by these
 * keys instead of repeating the literals.
 */
namespace Client.Common.UI.Controls.NavigationListBox
{
    /// <summary>
    /// Each property returns a fixed string, so every read yields the same key.
    /// </summary>
    public static class HorizontalListBoxBrushes
    {
        public static string Foreground => "HorizontalListBoxForeground";
        public static string Background => "HorizontalListBoxBackground";
        public static string IsMouseOverBackground => "HorizontalListBoxIsMouseOverBackground";
        public static string IsMouseOverForeground => "HorizontalListBoxIsMouseOverForeground";
        public static string IsSelectedBackground => "HorizontalListBoxIsSelectedBackground";
        public static string IsSelectedForeground => "HorizontalListBoxIsSelectedForeground";
        public static string IsSelectedBorder => "HorizontalListBoxIsSelectedBorder";
        public static string IsNavigatedBackground => "HorizontalListBoxIsNavigatedBackground";
        public static string IsNavigatedForeground => "HorizontalListBoxIsNavigatedForeground";
        public static string IsNavigatedBorder => "HorizontalListBoxIsNavigatedBorder";
        /// <summary>
        /// The two highlighted keys are returned exactly as written, space included, and a lookup
        /// must match that text.
        /// </summary>
        public static string IsHighLightedBackground => "HorizontalListBox IsHighLightedBackground";
        public static string IsHighLightedForeground => "HorizontalListBox IsHighLightedForeground";
    }
}

/*
 * Resource key strings for the tab control brushes: foreground, background and border for the
 * normal, selected and mouse-over states. Each property returns a fixed literal.
 */
namespace Client.Common.UI.Controls.Tab
{
    public static class TabControlBrushes
    {
        public static string Foreground => "TabControlForegroundBrush";
        public static string Background => "TabControlBackgroundBrush";
        public static string Border => "TabControlBorderBrush";
        public static string IsSelectedForeground => "TabControlIsSelectedForegroundBrush";
        public static string IsSelectedBackground => "TabControlIsSelectedBackgroundBrush";
        public static string IsSelectedBorder => "TabControlIsSelectedBorderBrush";
        public static string IsMouseOverForeground => "TabControlIsMouseOverForegroundBrush";
        public static string IsMouseOverBackground => "TabControlIsMouseOverBackgroundBrush";
        public static string IsMouseOverBorder => "TabControlIsMouseOverBorderBrush";
    }
}

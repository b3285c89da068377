/*
 * Keys for shared non-brush values such as a thickness, a margin and animation durations, each
 * returning its own property name as key text.
 */
namespace Client.Themes.StyleKeys
{
    public static class AcsConstantKeys
    {
        public static string WorkspacePanelBorderThickness => nameof(WorkspacePanelBorderThickness);
        public static string IndentedMargin => nameof(IndentedMargin);
        public static string StandardAnimationDuration => nameof(StandardAnimationDuration);
        public static string QuickAnimationDuration => nameof(QuickAnimationDuration);
    }
}

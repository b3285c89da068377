/*
 * Fixed resource key strings for the tree navigation view's button grid, tab control, tree item,
 * text block, list box item and disabled text styles and its separator brush, so code refers to
 * these resources through properties.
 */
namespace Client.Views.Navigation.Tree
{
    public static class TreeStyles
    {
        public static string ButtonGridStyle
        {
            get { return "TelvonexTreeButtonGridStyle"; }
        }

        public static string TabControlStyle
        {
            get { return "TelvonexTreeTabControlStyle"; }
        }

        public static string TreeViewItemStyle
        {
            get { return "TelvonexTreeViewItemStyle"; }
        }

        public static string TextBlockStyle
        {
            get { return "TelvonexTreeTextBlockStyle"; }
        }

        public static string ListBoxItemStyle
        {
            get { return "TelvonexTreeListBoxItemStyle"; }
        }

        public static string SeparatorBrush
        {
            // This is the only key in this class that lacks the TelvonexTree prefix.
            get { return "TelvonexSeparatorBrush"; }
        }

        public static string DisabledTextBlockStyle
        {
            get { return "TelvonexTreeDisabledTextBlockStyle"; }
        }
    }
}

/*
 * Resource key names for the basic navigation view's items template, text block style and
 * separator brush, returned as fixed strings.
 */
namespace Client.Views.Navigation.Basic
{
    public static class BasicStyles
    {
        public static string ListViewStyle
        {
            get { return "BasicItemsControlTemplate"; }
        }

        public static string TextBlockStyle
        {
            get { return "BasicTextBlockStyle"; }
        }

        public static string SeparatorBrush
        {
            get { return "BasicSeparatorBrush"; }
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.UIHelpers.ListViewOrder
{
    /// <summary>
    /// Per column state that <see cref="ListViewOrderBehavior"/> applies to its grid: whether the column is shown
    /// and its place among the shown columns (null: not placed yet, it goes after the placed ones).
    /// </summary>
    public static class GridViewColumnBehaviors
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached(
            "IsVisible",
            typeof(bool),
            typeof(GridViewColumnBehaviors),
            new PropertyMetadata(true));

        public static readonly DependencyProperty IndexProperty = DependencyProperty.RegisterAttached(
            "Index",
            typeof(int?),
            typeof(GridViewColumnBehaviors),
            new PropertyMetadata(null));

        public static bool GetIsVisible(GridViewColumn column)
        {
            return (bool)column.GetValue(IsVisibleProperty);
        }

        public static void SetIsVisible(GridViewColumn column, bool value)
        {
            column.SetValue(IsVisibleProperty, value);
        }

        public static int? GetIndex(GridViewColumn column)
        {
            return (int?)column.GetValue(IndexProperty);
        }

        public static void SetIndex(GridViewColumn column, int? value)
        {
            column.SetValue(IndexProperty, value);
        }
    }
}

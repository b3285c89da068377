using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.UIHelpers.ListViewOrder
{
    /// <summary>
    /// Column state the view itself decides (e.g. a column of a feature this client doesn't have): a column set not
    /// visible here stays hidden and gets no entry in the column menu.
    /// </summary>
    public static class ListViewBehaviors
    {
        public static readonly DependencyProperty IsColumnVisibleProperty = DependencyProperty.RegisterAttached(
            "IsColumnVisible",
            typeof(bool),
            typeof(ListViewBehaviors),
            new PropertyMetadata(true));

        public static bool GetIsColumnVisible(GridViewColumn column)
        {
            return (bool)column.GetValue(IsColumnVisibleProperty);
        }

        public static void SetIsColumnVisible(GridViewColumn column, bool value)
        {
            column.SetValue(IsColumnVisibleProperty, value);
        }
    }
}

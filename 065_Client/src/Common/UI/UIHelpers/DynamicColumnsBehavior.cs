using System.Collections.Generic;
using System.Windows.Controls;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Microsoft.Xaml.Behaviors;

namespace Client.Common.UI.UIHelpers
{
    /// <summary>
    /// Shows or hides a column of a grid view whose columns change at run time, by the column's
    /// <see cref="GridViewColumnBehaviors.IsVisibleProperty"/>: a hidden column is taken out of the grid and put back
    /// at its place when shown again.
    /// </summary>
    public class DynamicColumnsBehavior : Behavior<GridView>
    {
        private readonly Dictionary<GridViewColumn, int> places = new Dictionary<GridViewColumn, int>();

        public void ShowHideColumn(GridViewColumn column)
        {
            ShowHideColumn(column, null);
        }

        public void ShowHideColumn(GridViewColumn column, int? index)
        {
            var columns = AssociatedObject?.Columns;
            if (columns == null || column == null)
            {
                return;
            }

            var current = columns.IndexOf(column);
            if (!GridViewColumnBehaviors.GetIsVisible(column))
            {
                if (current >= 0)
                {
                    places[column] = current;
                    columns.RemoveAt(current);
                }

                return;
            }

            if (current < 0)
            {
                var place = index ?? (places.TryGetValue(column, out var known) ? known : columns.Count);
                columns.Insert(System.Math.Min(System.Math.Max(place, 0), columns.Count), column);
            }
        }
    }
}

using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Client.Common.UI.UIHelpers.ListViewOrder
{
    /// <summary>
    /// Keeps the columns of a list's grid view in the order and visibility given by
    /// <see cref="GridViewColumnBehaviors"/>: hidden columns are taken out of the grid, shown ones stand by their
    /// index, and a column the user drags to another place gets that place as its index.
    /// </summary>
    public class ListViewOrderBehavior : Behavior<ListView>
    {
        private readonly List<GridViewColumn> allColumns = new List<GridViewColumn>();
        private GridView gridView;
        private bool updating;

        /// <summary>
        /// Applies the columns' visibility and index to the grid; called after a column's state was changed.
        /// </summary>
        public void UpdateColumns()
        {
            if (!TryGetGridView())
            {
                return;
            }

            CollectNewColumns();

            var placed = allColumns.Where(GridViewColumnBehaviors.GetIsVisible)
                .Select((column, position) => new { column, position })
                .OrderBy(c => GridViewColumnBehaviors.GetIndex(c.column) == null)
                .ThenBy(c => GridViewColumnBehaviors.GetIndex(c.column) ?? c.position)
                .ThenBy(c => c.position)
                .Select(c => c.column)
                .ToList();

            updating = true;
            try
            {
                for (var i = gridView.Columns.Count - 1; i >= 0; i--)
                {
                    if (!placed.Contains(gridView.Columns[i]))
                    {
                        gridView.Columns.RemoveAt(i);
                    }
                }

                for (var i = 0; i < placed.Count; i++)
                {
                    var column = placed[i];
                    var current = gridView.Columns.IndexOf(column);
                    if (current < 0)
                    {
                        gridView.Columns.Insert(i, column);
                    }
                    else if (current != i)
                    {
                        gridView.Columns.Move(current, i);
                    }

                    GridViewColumnBehaviors.SetIndex(column, i);
                }
            }
            finally
            {
                updating = false;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
            UpdateColumns();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            if (gridView != null)
            {
                gridView.Columns.CollectionChanged -= OnColumnsChanged;
                gridView = null;
            }

            base.OnDetaching();
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateColumns();
        }

        private bool TryGetGridView()
        {
            if (gridView != null)
            {
                return true;
            }

            gridView = AssociatedObject?.View as GridView;
            if (gridView == null)
            {
                return false;
            }

            gridView.Columns.CollectionChanged += OnColumnsChanged;
            return true;
        }

        private void CollectNewColumns()
        {
            foreach (var column in gridView.Columns.Where(c => !allColumns.Contains(c)).ToList())
            {
                allColumns.Add(column);
            }
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (updating)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // The user dragged a column: the shown columns take their new places as index.
                for (var i = 0; i < gridView.Columns.Count; i++)
                {
                    GridViewColumnBehaviors.SetIndex(gridView.Columns[i], i);
                }
            }
            else
            {
                CollectNewColumns();
            }
        }
    }
}

/*
 * Attached to a GridSplitter, this behavior collapses or reopens one column of the splitter's
 * parent Grid, chosen by TargetGridColumnIndex. A double-click toggles that column between 0 and
 * 400 pixels, and a change to IsGridVisible sets the same two widths. It acts only when the
 * splitter's direct parent is a Grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Workspace.Private
{
    internal class GridSplitterBehavior : BehaviorBase<GridSplitter>
    {
        /// <summary>
        /// The default is true and the callback fires only on a change, so the initial value does
        /// not resize anything.
        /// </summary>
        private static readonly DependencyProperty IsGridVisibleProperty = DependencyProperty.Register("IsGridVisible", typeof(bool), typeof(GridSplitterBehavior), new FrameworkPropertyMetadata(true, OnIsGridVisibleChanged));

        public bool IsGridVisible
        {
            get => (bool)GetValue(IsGridVisibleProperty);
            set => SetValue(IsGridVisibleProperty, value);
        }

        /// <summary>
        /// This must be a valid column index of the parent Grid, because the collection indexer
        /// throws otherwise; it defaults to 0.
        /// </summary>
        public int TargetGridColumnIndex { get; set; }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseDoubleClick += OnPreviewMouseDoubleClick;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseDoubleClick -= OnPreviewMouseDoubleClick;
        }

        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(AssociatedObject?.Parent is Grid grid))
            {
                return;
            }

            var column = grid.ColumnDefinitions[TargetGridColumnIndex];

            // Only a Value of 0 or less counts as closed; a star or Auto width has a positive
            // Value and gets collapsed. Example: a "2*" column has Value 2, so a double-click sets
            // it to 0.
            if (column.Width.Value <= 0)
            {
                // The column reopens at a fixed pixel width, not at its earlier width or unit.
                column.Width = new GridLength(400);
            }
            else
            {
                column.Width = new GridLength(0);
            }
        }

        private static void OnIsGridVisibleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is GridSplitterBehavior gridSplitterBehavior))
            {
                return;
            }

            var grid = gridSplitterBehavior.AssociatedObject?.Parent as Grid;
            var column = grid?.ColumnDefinitions[gridSplitterBehavior.TargetGridColumnIndex];

            if (!(column is null))
            {
                if ((bool) e.NewValue)
                {
                    // Same fixed pixel width as the double-click reopen, regardless of the
                    // column's earlier size.
                    column.Width = new GridLength(400);
                }
                else
                {
                    column.Width = new GridLength(0);
                }
            }
        }
    }
}

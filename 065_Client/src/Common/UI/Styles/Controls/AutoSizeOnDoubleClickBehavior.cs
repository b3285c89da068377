/*
 * Resizes the grid track next to a GridSplitter when the splitter is double-clicked. A splitter
 * that stretches vertically is treated as sitting between columns, and an adjacent column is reset
 * to automatic size. Any other splitter is treated as sitting between rows, and an adjacent row is
 * set to WorkspacePanelControlDefaultHeight pixels. In both cases the first neighbour tried is
 * skipped if it is star-sized, so the fixed-size panel is resized and the filling track is left
 * alone.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Styles.Controls
{
    public class AutoSizeOnDoubleClickBehavior : BehaviorBase<GridSplitter>
    {
        public static readonly DependencyProperty WorkspacePanelControlDefaultHeightProperty =
            DependencyProperty.Register(
                nameof(WorkspacePanelControlDefaultHeight),
                typeof (double),
                typeof (AutoSizeOnDoubleClickBehavior),
                new PropertyMetadata(0.0));

        private Grid grid;

        public double WorkspacePanelControlDefaultHeight
        {
            get { return (double) GetValue(WorkspacePanelControlDefaultHeightProperty); }
            set { SetValue(WorkspacePanelControlDefaultHeightProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
            // Requires the splitter's parent to be a Grid when the behavior initializes; any other
            // parent type makes the cast throw.
            grid = (Grid) AssociatedObject.Parent;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.VerticalAlignment == VerticalAlignment.Stretch)
            {
                ResetColumnWidth();
            }
            else
            {
                ResetRowWidth();
            }
        }

        private void ResetRowWidth()
        {
            int position = (int) AssociatedObject.GetValue(Grid.RowProperty);
            // Tries the row below first: for a splitter in row 2 whose row 3 is star-sized, row 1
            // receives the height instead.
            RowDefinition rowDefinition = grid.RowDefinitions[position + 1];

            if (rowDefinition.Height.IsStar)
            {
                rowDefinition = grid.RowDefinitions[position - 1];
            }

            rowDefinition.Height = new GridLength(WorkspacePanelControlDefaultHeight);
        }

        private void ResetColumnWidth()
        {
            int position = (int) AssociatedObject.GetValue(Grid.ColumnProperty);
            // Tries the column to the left first and falls back to the right-hand column when the
            // left one is star-sized.
            ColumnDefinition columnDefinition = grid.ColumnDefinitions[position - 1];

            if (columnDefinition.Width.IsStar)
            {
                columnDefinition = grid.ColumnDefinitions[position + 1];
            }

            // A default GridLength has Auto as its unit, so the column shrinks to fit its content.
            columnDefinition.Width = new GridLength();
        }
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core;
using Client.LiveView.Views;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Private;

namespace Client.LiveView.WorkspaceLiveView
{
    /// <summary>
    /// Represents an extended grid used in live view and other places that implements automatic placment.
    /// </summary>
    public partial class ViewGrid
    {
        private int rowCount, columnCount;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the configuration file that this grid should use.
        /// </summary>
        public GridConfigurationViewModel GridConfiguration
        {
            get { return (GridConfigurationViewModel)GetValue(GridConfigurationProperty); }
            set { SetValue(GridConfigurationProperty, value); }
        }

        /// <summary>
        /// Identifies the configuration file that this grid should use as a dependency
        /// property.
        /// </summary>
        public static readonly DependencyProperty GridConfigurationProperty =
            DependencyProperty.Register("GridConfiguration",
                            typeof(GridConfigurationViewModel),
                            typeof(ViewGrid),
                            new PropertyMetadata(GridConfig_PropertyChanged));


        /// <summary>
        /// Updates the grid when needed.
        /// </summary>
        public void UpdateGrid()
        {
            // With no configuration, children are auto-placed in reading order; otherwise each
            // child takes the placeholder at the same index.
            if (GridConfiguration == null)
            {
                AutoMeasureOverride();
                return;
            }

            ConfigMeasureOverride();
        }

        /// <summary>
        /// Invoked when the grid needs to determine its size. In simplest terms, the implementation
        /// should decide on a size of the control and call Measure on each of its children.
        /// </summary>
        /// <param name="availableSize">The available size that was given by the layout system.</param>
        /// <returns>
        /// The size that this element determines it needs during layout, based on its calculations
        /// of the allocated sizes for child elements.
        /// </returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // The grid rebuilds rows, columns and child positions on every measure pass, before
            // the base Grid measures its children.
            UpdateGrid();
            return base.MeasureOverride(availableSize);
        }

        private static void GridConfig_PropertyChanged(DependencyObject d,
                        DependencyPropertyChangedEventArgs e)
        {
            ViewGrid sender = d as ViewGrid;
            // Before the grid is loaded, the first MeasureOverride applies the configuration, so
            // an early update is skipped. Throws NullReferenceException if d is not a ViewGrid.
            if (sender.IsLoaded)
            {
                sender.UpdateGrid();
            }
        }

        private void ConfigMeasureOverride()
        {
            rowCount = GridConfiguration.Height;
            columnCount = GridConfiguration.Width;

            // Adds or trims definitions to match the configuration exactly, reusing existing ones
            // rather than clearing them.
            while (RowDefinitions.Count < rowCount)
                RowDefinitions.Add(new RowDefinition());
            if (RowDefinitions.Count > rowCount)
                RowDefinitions.RemoveRange(rowCount, RowDefinitions.Count - rowCount);

            while (ColumnDefinitions.Count < columnCount)
                ColumnDefinitions.Add(new ColumnDefinition());
            if (ColumnDefinitions.Count > columnCount)
                ColumnDefinitions.RemoveRange(columnCount, ColumnDefinitions.Count - columnCount);

            // Every child is first moved to int.MaxValue, which the Grid clamps to the last row
            // and column, so children without a placeholder end up there with a 1x1 span.
            foreach (UIElement child in Children)
            {
                Grid.SetRow(child, int.MaxValue);
                Grid.SetColumn(child, int.MaxValue);
                Grid.SetRowSpan(child, 1);
                Grid.SetColumnSpan(child, 1);
            }

            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                if (i < GridConfiguration.Placeholders.Count)
                {
                    PlaceholderViewModel placeholder = GridConfiguration.Placeholders[i];
                    GridCoordinates coordinates = new GridCoordinates(placeholder.Column,
                                                                      placeholder.Row,
                                                                      placeholder.Width,
                                                                      placeholder.Height);
                    // A placeholder whose coordinates equal GridCoordinates.Empty aborts layout
                    // with InvalidOperationException.
                    if (coordinates == GridCoordinates.Empty)
                        throw new InvalidOperationException();

                    Grid.SetColumn(child, coordinates.Column);
                    Grid.SetRow(child, coordinates.Row);
                    Grid.SetColumnSpan(child, coordinates.Width);
                    Grid.SetRowSpan(child, coordinates.Height);
                }
            }
        }

        private void AutoMeasureOverride()
        {
            // Row and column counts come from the number of cells, e.g. via GetGridBounds; any
            // extra rows or columns left from earlier passes are removed.
            int count = GridFunctions.GetCellCount(this);
            GridCoordinates bounds = GridFunctions.GetGridBounds(count);

            rowCount = bounds.Row;
            columnCount = bounds.Column;

            while (RowDefinitions.Count < rowCount)
                RowDefinitions.Add(new RowDefinition());
            if (RowDefinitions.Count > rowCount)
                RowDefinitions.RemoveRange(rowCount, RowDefinitions.Count - rowCount);

            while (ColumnDefinitions.Count < columnCount)
                ColumnDefinitions.Add(new ColumnDefinition());
            if (ColumnDefinitions.Count > columnCount)
                ColumnDefinitions.RemoveRange(columnCount, ColumnDefinitions.Count - columnCount);

            // Parking children at int.MaxValue first keeps their old positions from counting as
            // occupied when GetNextEmptyCell searches for a free cell.
            foreach (UIElement child in Children)
            {
                Grid.SetRow(child, int.MaxValue);
                Grid.SetColumn(child, int.MaxValue);
            }
            
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                // Reading-order start cell for the search; with 3 columns, child 4 starts at row
                // 1, column 1. Throws DivideByZeroException if columnCount is 0.
                int row = i / columnCount;
                int column = i % columnCount;

                GridCoordinates coordinates =
                    GridFunctions.GetNextEmptyCell(this, row, column, false, 1);
                // Layout fails with InvalidOperationException when no free cell is found from the
                // start position.
                if (coordinates == GridCoordinates.Empty)
                    throw new InvalidOperationException();

                Grid.SetColumn(child, coordinates.Column);
                Grid.SetRow(child, coordinates.Row);
                Grid.SetColumnSpan(child, coordinates.Width);
                Grid.SetRowSpan(child, coordinates.Height);
            }
        }
    }
}

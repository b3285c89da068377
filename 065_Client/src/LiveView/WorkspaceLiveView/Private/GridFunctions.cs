/*
 * Static helpers for laying out the children of a WPF Grid: testing whether a cell is covered,
 * stepping to the next uncovered cell, counting covered cells, and sizing a near-square grid for a
 * count. Coverage comes only from each child's attached Grid.Row, Grid.Column and span values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Contracts;


namespace Client.LiveView.WorkspaceLiveView.Private
{
    internal class GridFunctions
    {
        public GridFunctions()
        {
            // Creating an instance throws, so callers use the static members.
            throw new NotImplementedException("Use static methods of this class");
        }

        /// <summary>
        /// A cell is covered when it lies inside any child's span. Example: a child at row 1,
        /// column 2 with a row span of 2 covers (1, 2) and (2, 2), so both give false. A grid with
        /// no children gives true everywhere.
        /// </summary>
        public static bool IsCellEmpty(Grid grid, int row, int column)
        {
            foreach (UIElement element in grid.Children)
            {
                int elementRow = Grid.GetRow(element);
                int elementColumn = Grid.GetColumn(element);

                // The loops start at 1, so j - 1 and k - 1 run over offsets 0 to span - 1.
                for (int j = 1; j <= Grid.GetRowSpan(element); j++)
                {
                    for (int k = 1; k <= Grid.GetColumnSpan(element); k++)
                    {
                        int elementRow2 = elementRow + j - 1;
                        int elementColumn2 = elementColumn + k - 1;
                        if (elementRow2 == row && elementColumn2 == column)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Steps by offset along rows or columns. Running past the last row or column wraps back by
        /// the grid size and advances the other telvonex by offset.
        /// </summary>
        public static GridCoordinates GetNextEmptyCell(Grid grid, int row, int column, bool searchRows, int offset)
        {
            GridCoordinates coordinates = new GridCoordinates(row, column);
            // Example with searchRows set, an offset of 1 and three rows: a covered cell at row 2
            // steps to row 3, which wraps to row 0 in the next column.
            while (!IsCellEmpty(grid, coordinates.Row, coordinates.Column))
            {
                if (searchRows)
                {
                    coordinates.Row += offset;
                    if (coordinates.Row >= grid.RowDefinitions.Count)
                    {
                        coordinates.Row -= grid.RowDefinitions.Count;
                        coordinates.Column += offset;
                    }
                }
                else
                {
                    coordinates.Column += offset;
                    if (coordinates.Column >= grid.ColumnDefinitions.Count)
                    {
                        coordinates.Column -= grid.ColumnDefinitions.Count;
                        coordinates.Row += offset;
                    }
                }
            }

            // Stepping can leave the grid, and that case is reported as GridCoordinates.Empty
            // rather than as an out-of-range cell.
            if (!coordinates.IsWithinBounds(grid))
            {
                return GridCoordinates.Empty;
            }
            else
            {
                return coordinates;
            }
        }

        /// <summary>
        /// Sums the span area of every child. Example: a 2x2 child plus a 1x1 child gives 5.
        /// </summary>
        public static int GetCellCount(Grid grid)
        {
            int cellCount = 0;
            foreach (UIElement element in grid.Children)
            {
                cellCount += Grid.GetRowSpan(element) * Grid.GetColumnSpan(element);
            }
            return cellCount;
        }

        /// <summary>
        /// Takes the rows as the ceiling of the square root, then enough columns to hold the rest.
        /// Example: 5 gives sqrt 2.24, so 3 rows and ceiling(5 / 3) = 2 columns; 9 gives 3 by 3.
        /// Zero returns (0, 0).
        /// </summary>
        public static GridCoordinates GetGridBounds(int cellCount)
        {
            if (cellCount == 0)
            {
                return new GridCoordinates(0, 0);
            }

            // Only Row and Column carry the result here; Width and Height stay 0 from the default
            // constructor.
            GridCoordinates gridCoordinates = new GridCoordinates();
            double gridRoot = Math.Sqrt(cellCount);
            gridCoordinates.Row = (int)Math.Ceiling(gridRoot);
            gridCoordinates.Column = (int)Math.Ceiling(cellCount / (double)gridCoordinates.Row);
            return gridCoordinates;
        }
    }
}

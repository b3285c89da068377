namespace Client.Configuration.Cameras.ViewSettings
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  internal class GridFunctions
  {
    /// <summary>
    /// This is a static helper only, and creating an instance always throws.
    /// </summary>
    public GridFunctions()
    {
      throw new NotImplementedException("Use static methods of this class");
    }

    /// <summary>
    /// Returns true, if no child of the parameter <c>grid</c> is positioned wholy or partly on the coordinate <c>row</c>, <c>column</c>.
    /// </summary>
    /// <param name="grid">The grid to get cell from.</param>
    /// <param name="row">Row to check.</param>
    /// <param name="column">Column to check.</param>
    /// <returns>Returns true, if the cell is empty and false if it isn't.</returns>
    public static bool IsCellEmpty(Grid grid, int row, int column)
    {
      // Each child covers RowSpan x ColumnSpan
      // cells from its origin. Example: a child at row 1, column 2 with RowSpan 2 covers (1,2)
      // and (2,2).
      foreach (UIElement element in grid.Children)
      {
        int startRow = Grid.GetRow(element);
        int startColumn = Grid.GetColumn(element);

        for (int i = 1; i <= Grid.GetRowSpan(element); i++)
        {
          for (int j = 1; j <= Grid.GetColumnSpan(element); j++)
          {
            int thisRow = startRow + i - 1;
            int thisColumn = startColumn + j - 1;
            if (thisRow == row && thisColumn == column)
            {
              return false;
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Gets the first empty <see cref="GridCoordinates"/> after given parameter values.
    /// </summary>
    /// <param name="grid">Grid panel.</param>
    /// <param name="row">The row to search after.</param>
    /// <param name="column">The column to search after.</param>
    /// <param name="searchRows">Should it search the rows or columns first.</param>
    /// <param name="offset">The search offset.</param>
    /// <returns>A struct with info about all.</returns>
    public static GridCoordinates GetNextEmptyCell(Grid grid, int row, int column, bool searchRows, int offset)
    {
      // The constructor takes the column first, so this starts at the given row and column with a
      // size of 1x1.
      GridCoordinates gridCoordinates = new GridCoordinates(column, row);

      // Each step moves by offset and wraps to the next row once past the last column, or to the
      // next column when searchRows is set. Example with 3 columns and offset 1: (0,2) moves to
      // (0,3), then wraps to (1,0).
      while (!GridFunctions.IsCellEmpty(grid, gridCoordinates.Row, gridCoordinates.Column))
      {
        if (searchRows == true)
        {
          gridCoordinates.Row += offset;

          if (gridCoordinates.Row >= grid.RowDefinitions.Count)
          {
            gridCoordinates.Row -= grid.RowDefinitions.Count;
            gridCoordinates.Column += offset;
          }
        }
        else
        {
          gridCoordinates.Column += offset;

          if (gridCoordinates.Column >= grid.ColumnDefinitions.Count)
          {
            gridCoordinates.Column -= grid.ColumnDefinitions.Count;
            gridCoordinates.Row += offset;
          }
        }
      }

      // The walk can end past the last row or column. Such a position is returned as Empty rather
      // than as coordinates.
      if (!gridCoordinates.IsWithinBounds(grid))
      {
        return GridCoordinates.Empty;
      }

      return gridCoordinates;
    }

    /// <summary>
    /// Gets how many places on then grid is occupied.
    /// </summary>
    /// <param name="grid">The grid panel to get cell count from.</param>
    /// <returns>The occupied cell count.</returns>
    public static int GetCellCount(Grid grid)
    {
      int cellCount = 0;
      foreach (UIElement x in grid.Children)
      {
        // A spanned child counts every cell it covers, so a 2x2 child adds 4.
        cellCount += Grid.GetRowSpan(x) * Grid.GetColumnSpan(x);
      }

      return cellCount;
    }

    /// <summary>
    /// Will guess at how many rows and columns should be needed to fit <paramref name="cellCount"/> cells in a square grid.
    /// </summary>
    /// <param name="cellCount">Number of occupied cells.</param>
    /// <returns>
    /// The desired grid layout.
    /// </returns>
    public static GridCoordinates GetGridBounds(int cellCount)
    {
      // Zero cells gives zero rows and columns rather than a 1x1 grid.
      if (cellCount == 0)
      {
        return new GridCoordinates(0, 0);
      }

      var layout = new GridCoordinates();
      var approximateSquare = Math.Sqrt(cellCount);
      // Rows are the ceiling of the square root, and columns are just enough for the rest.
      // Example: 5 cells gives ceil(2.24) = 3 rows and ceil(5/3) = 2 columns. 4 cells gives 2 by
      // 2.
      layout.Row = (int)Math.Ceiling(approximateSquare);
      layout.Column = (int)Math.Ceiling(cellCount / (double)layout.Row);
      return layout;
    }
  }
}

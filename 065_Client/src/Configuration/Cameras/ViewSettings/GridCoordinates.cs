namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Windows.Controls;

  internal partial struct GridCoordinates
  {
    public static GridCoordinates Empty => empty;

    /// <summary>
    /// Only Row and Column are compared. Width and Height are ignored, so a 2x2 block equals a 1x1
    /// cell at the same position.
    /// </summary>
    public static bool operator ==(GridCoordinates gridCoordinates1, GridCoordinates gridCoordinates2)
    {
      if (gridCoordinates1.Row == gridCoordinates2.Row
          && gridCoordinates1.Column == gridCoordinates2.Column)
      {
        return true;
      }

      return false;
    }

    public static bool operator !=(GridCoordinates gridCoordinates1, GridCoordinates gridCoordinates2)
    {
      return !(gridCoordinates1 == gridCoordinates2);
    }

    /// <summary>
    /// Returns true, if there are enough rows and columns in the parameter <c>grid</c> to fit the position of this instance. Negative coordinates are always false.
    /// </summary>
    /// <param name="grid">The grid to check.</param>
    /// <returns>True, if there is room for current coordinates.</returns>
    public bool IsWithinBounds(Grid grid)
    {
      // Row and Column are zero-based indexes into the definitions, so a value equal to the count
      // is already outside the grid.
      if (this.Row >= grid.RowDefinitions.Count || this.Column >= grid.ColumnDefinitions.Count)
      {
        return false;
      }

      if (this.Row < 0 || this.Column < 0)
      {
        return false;
      }

      return true;
    }

    public override int GetHashCode()
    {
      return this.Row ^ this.Column;
    }

    public override bool Equals(object obj)
    {
      // The exact type check means only a boxed GridCoordinates can match. The comparison then
      // falls back to the Row and Column operator.
      if (obj == null || obj.GetType() != this.GetType())
      {
        return false;
      }

      if ((GridCoordinates)obj != this)
      {
        return false;
      }

      return true;
    }
  }

  internal partial struct GridCoordinates
  {
    public int Row;
    public int Column;
    public int Width;
    public int Height;
    /// <summary>
    /// Sentinel for "no cell". Because == ignores size, any coordinates with both Row and Column at
    /// int.MinValue equal it.
    /// </summary>
    private static GridCoordinates empty = new GridCoordinates(int.MinValue, int.MinValue);
  }
}

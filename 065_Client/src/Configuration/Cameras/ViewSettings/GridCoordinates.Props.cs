/*
 * Builds grid coordinates; the two-argument form defaults the span to one cell, and the
 * four-argument form then replaces that span.
 */
namespace Client.Configuration.Cameras.ViewSettings
{
  internal partial struct GridCoordinates
  {
    public GridCoordinates(int column, int row)
      : this()
    {
      this.Column = column;
      this.Row = row;
      this.Width = 1;
      this.Height = 1;
    }

    public GridCoordinates(int column, int row, int width, int height)
      : this(column, row)
    {
      this.Width = width;
      this.Height = height;
    }
  }
}

/*
 * ViewGrid arranges its children either from the placeholders of a GridConfigurationViewModel or,
 * when none is set, automatically in a near-square grid. The layout is rebuilt on every measure
 * pass, and also when GridConfiguration changes on a loaded grid. Both paths first resize the row
 * and column definitions, then park every child at int.MaxValue, then place the children in
 * collection order.
 */
namespace Client.Configuration.Cameras.ViewSettings
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows;
  using System.Windows.Controls;

  using Telvonex.Core.Logging;

  using Client.Views.Data;

  /// <summary>
  /// Interaction logic for ViewGrid.xaml
  /// </summary>
  public partial class ViewGrid : Grid
  {
    /// <summary>
    /// The grid config property.
    /// </summary>
    public static readonly DependencyProperty GridConfigurationProperty =
      DependencyProperty.Register(
        "GridConfiguration",
        typeof(GridConfigurationViewModel),
        typeof(ViewGrid),
        new PropertyMetadata(new PropertyChangedCallback(GridConfig_PropertyChanged)));

    /// <summary>
    /// Both fields are set at the start of each layout pass. AutoMeasureOverride uses columnCount
    /// to turn a child's index into its starting cell.
    /// </summary>
    private int rowCount;
    private int columnCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewGrid"/> class.
    /// </summary>
    public ViewGrid()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Gets or sets configuration to apply.
    /// </summary>
    public GridConfigurationViewModel GridConfiguration
    {
      get { return (GridConfigurationViewModel)this.GetValue(GridConfigurationProperty); }
      set
      {
        this.SetValue(GridConfigurationProperty, value);
      }
    }

    /// <summary>
    /// Updates the grid using the current Grid Configuration.
    /// </summary>
    public void UpdateGrid()
    {
      // If there is no grid configuration, update automatically (this is your legacy Placeholder support).
      if (this.GridConfiguration == null)
      {
        this.AutoMeasureOverride();
      }
      else
      {
        this.ConfigMeasureOverride();
      }
    }

    /// <inheritdoc />
    protected override Size MeasureOverride(Size constraint)
    {
      // UpdateGrid runs first so that the base measure sees the new cell assignments. Only
      // NullReferenceException and ArgumentOutOfRangeException are logged and turned into
      // Size.Empty. The InvalidOperationException thrown by placement still propagates.
      try
      {
        this.UpdateGrid();
        return base.MeasureOverride(constraint);
      }
      catch (NullReferenceException ex)
      {
        Log.Warn($"Measure override failed: {ex}");
        return Size.Empty;
      }
      catch (System.ArgumentOutOfRangeException ao)
      {
        Log.Warn($"Measure override failed: {ao}");
        return Size.Empty;
      }
    }

    private static void GridConfig_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var viewGrid = d as ViewGrid;

      // Before the grid is loaded, nothing is done here, because the first measure pass calls
      // UpdateGrid anyway.
      if (viewGrid.IsLoaded)
      {
        viewGrid.UpdateGrid();
      }
    }

    private void ConfigMeasureOverride()
    {
      // Set Rows and Columns
      this.rowCount = this.GridConfiguration.Height;
      this.columnCount = this.GridConfiguration.Width;

      // Definitions are added or removed only at the end, so existing ones are kept. For example,
      // with 4 rows and a height of 2, RemoveRange(2, 2) drops the last two.
      while (this.RowDefinitions.Count < this.rowCount)
      {
        this.RowDefinitions.Add(new RowDefinition());
      }

      if (this.RowDefinitions.Count > this.rowCount)
      {
        this.RowDefinitions.RemoveRange(this.rowCount, this.RowDefinitions.Count - this.rowCount);
      }

      while (this.ColumnDefinitions.Count < this.columnCount)
      {
        this.ColumnDefinitions.Add(new ColumnDefinition());
      }

      if (this.ColumnDefinitions.Count > this.columnCount)
      {
        this.ColumnDefinitions.RemoveRange(this.columnCount, this.ColumnDefinitions.Count - this.columnCount);
      }

      // Hide all widths so the grids can be pruned without effecting the view grid.
      foreach (UIElement child in this.Children)
      {
        // Spans are reset to one cell as well, so the old layout cannot linger. Children beyond
        // the placeholder count stay parked this way.
        Grid.SetRow(child, int.MaxValue);
        Grid.SetColumn(child, int.MaxValue);
        Grid.SetRowSpan(child, 1);
        Grid.SetColumnSpan(child, 1);
      }

      for (int i = 0; i < this.Children.Count; i++)
      {
        var child = this.Children[i];

        // Set Cell Position
        if (i < this.GridConfiguration.Placeholders.Count)
        {
          var placeholder = this.GridConfiguration.Placeholders[i];
          var gridCoordinates = new GridCoordinates(placeholder.Column, placeholder.Row, placeholder.Width, placeholder.Height);

          // The == operator compares only Row and Column, so this throws only when a placeholder's
          // column and row are both int.MinValue.
          if (gridCoordinates == GridCoordinates.Empty)
          {
            throw new System.InvalidOperationException();
          }

          Grid.SetColumn(child, gridCoordinates.Column);
          Grid.SetRow(child, gridCoordinates.Row);
          Grid.SetColumnSpan(child, gridCoordinates.Width);
          Grid.SetRowSpan(child, gridCoordinates.Height);
        }
      }
    }

    private void AutoMeasureOverride()
    {
      // GetCellCount sums RowSpan times ColumnSpan for every child. For example, five one-cell
      // children give sqrt(5) ≈ 2.24, which is 3 rows and ceil(5 / 3) = 2 columns.
      var bounds = GridFunctions.GetGridBounds(GridFunctions.GetCellCount(this));
      this.rowCount = bounds.Row;
      this.columnCount = bounds.Column;

      while (this.RowDefinitions.Count < this.rowCount)
      {
        this.RowDefinitions.Add(new RowDefinition());
      }

      if (this.RowDefinitions.Count > this.rowCount)
      {
        this.RowDefinitions.RemoveRange(this.rowCount, this.RowDefinitions.Count - this.rowCount);
      }

      while (this.ColumnDefinitions.Count < this.columnCount)
      {
        this.ColumnDefinitions.Add(new ColumnDefinition());
      }

      if (this.ColumnDefinitions.Count > this.columnCount)
      {
        this.ColumnDefinitions.RemoveRange(this.columnCount, this.ColumnDefinitions.Count - this.columnCount);
      }

      // Hide all widths so the grids can be pruned without effecting the view grid.
      foreach (UIElement child in this.Children)
      {
        // Spans are not reset in this path.
        Grid.SetRow(child, int.MaxValue);
        Grid.SetColumn(child, int.MaxValue);
      }

      // Layout the children in a grid.alongside each other.
      for (int i = 0; i < this.Children.Count; i++)
      {
        var child = this.Children[i];

        // The starting cell comes from the child's index: with 2 columns, child 3 starts at row 1,
        // column 1.
        var row = i / this.columnCount;
        var column = i % this.columnCount;

        // The search moves along columns and wraps to the next row. It skips cells taken by
        // children already placed in this loop. If it runs past the last row, it returns Empty,
        // and the check below throws.
        var firstEmptyCell = GridFunctions.GetNextEmptyCell(this, row, column, false, 1);

        if (firstEmptyCell == GridCoordinates.Empty)
        {
          throw new System.InvalidOperationException();
        }

        // Width and Height come from the two-argument constructor, so each child gets a one-by-one
        // span.
        Grid.SetColumn(child, firstEmptyCell.Column);
        Grid.SetRow(child, firstEmptyCell.Row);
        Grid.SetColumnSpan(child, firstEmptyCell.Width);
        Grid.SetRowSpan(child, firstEmptyCell.Height);
      }
    }
  }
}

/*
 * Supplies a fixed set of preset view grid layouts plus an optional current layout. The
 * constructor builds twenty presets once, in the listed order. ViewConfigurations returns a fresh
 * list on each call, with the current layout first when one was set through
 * SetCurrentGridConfiguration. HasMatchingConfiguration checks the presets only. Uniform grids
 * come from CreateGridConfiguration, and irregular grids list each placeholder explicitly.
 */
namespace Client.Views.Data
{
    using System.Collections.Generic;
    using System.Linq;

    public class DefaultGridConfigurations : IGridConfigurations
    {
        /// <summary>
        /// Filled once in the constructor and not changed afterwards; its order is the order
        /// presets appear after any current layout.
        /// </summary>
        private readonly List<GridConfigurationViewModel> defaultConfigurations;
        /// <summary>
        /// Optional extra layout; null means none, and it is never added to the preset list.
        /// </summary>
        private GridConfigurationViewModel currentGridConfiguration;

        public DefaultGridConfigurations()
        {
            this.defaultConfigurations = new List<GridConfigurationViewModel>
            {
                Get1Split(),
                Get2SplitWide(),
                Get2SplitCorridor(),
                Get3SplitWide(),
                Get3SplitCorridor(),
                Get4Split(),
                Get4SplitPanorama(),
                Get6Split(),
                Get6SplitWide(),
                Get6SplitCorridor(),
                Get8Split(),
                Get9Split(),
                Get10Split(),
                Get10Split2(),
                Get13Split(),
                Get15SplitWide(),
                Get15SplitCorridor(),
                Get16Split(),
                Get25Split(),
                Get36Split(),
            };
        }

        /// <summary>
        /// Get the grid configurations - if applicable also the custom grid configuration at the first position
        /// </summary>
        public IEnumerable<GridConfigurationViewModel> ViewConfigurations
        {
            get
            {
                // A new list is created on each call, so inserting the current layout, or a caller
                // changing the result, leaves the presets untouched; the layout objects themselves
                // are the same instances.
                var configurations = new List<GridConfigurationViewModel>(this.defaultConfigurations);
                if (this.currentGridConfiguration != null)
                {
                    // Example: with a current layout set, the result has 21 items and the current
                    // layout is at index 0.
                    configurations.Insert(0, this.currentGridConfiguration);
                }

                return configurations;
            }
        }

        /// <summary>
        /// Add or remove Custom grid configuration depending on if it is valid or not
        /// </summary>
        public void SetCurrentGridConfiguration(GridConfigurationViewModel gridConfiguration)
        {
            // No check happens here: the value is stored as given, and null removes the current
            // layout from ViewConfigurations.
            this.currentGridConfiguration = gridConfiguration;
        }

        public bool HasMatchingConfiguration(GridConfigurationViewModel gridConfiguration)
        {
            // Matches only against the presets, through each preset's IsMatchingGrid, so a layout
            // equal only to the current layout returns false.
            return this.defaultConfigurations.Any(viewModel => viewModel.IsMatchingGrid(gridConfiguration));
        }

        private static GridConfigurationViewModel Get1Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 1, 1);
        }

        private static GridConfigurationViewModel Get2SplitWide()
        {
            // With the parameter order columns then rows, this is one column of two rows; the
            // Corridor variant below swaps the numbers to two columns in one row. The other Wide
            // and Corridor pairs follow the same swap.
            return CreateGridConfiguration(GridConfigurationMode.Wide, 1, 2);
        }

        private static GridConfigurationViewModel Get2SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 2, 1);
        }

        private static GridConfigurationViewModel Get3SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, 1, 3);
        }

        private static GridConfigurationViewModel Get3SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 3, 1);
        }

        private static GridConfigurationViewModel Get4Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 2, 2);
        }

        private static GridConfigurationViewModel Get4SplitPanorama()
        {
            // The first two arguments are column and row, as in CreateGridConfiguration, and the
            // last two read as width and height in cells. That gives a 4x4 tile over columns 1 to
            // 4 at the top and three 2x2 tiles below it across columns 0 to 5. Columns 0 and 5 of
            // the top four rows hold no tile.
            return new GridConfigurationViewModel(
                GridConfigurationMode.Panorama,
                new[]
                {
                    new PlaceholderViewModel(1, 0, 4, 4),
                    new PlaceholderViewModel(0, 4, 2, 2),
                    new PlaceholderViewModel(2, 4, 2, 2),
                    new PlaceholderViewModel(4, 4, 2, 2)
                });
        }

        private static GridConfigurationViewModel Get6Split()
        {
            // A 2x2 tile at the top left, two single cells down column 2, and three single cells
            // along row 2 fill a 3x3 grid: 4 + 2 + 3 = 9 cells.
            return new GridConfigurationViewModel(
                GridConfigurationMode.Standard,
                new[]
                {
                    new PlaceholderViewModel(0, 0, 2, 2),
                    new PlaceholderViewModel(2, 0, 1, 1),
                    new PlaceholderViewModel(2, 1, 1, 1),
                    new PlaceholderViewModel(0, 2, 1, 1),
                    new PlaceholderViewModel(1, 2, 1, 1),
                    new PlaceholderViewModel(2, 2, 1, 1)
                });
        }

        private static GridConfigurationViewModel Get6SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, 2, 3);
        }

        private static GridConfigurationViewModel Get6SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 3, 2);
        }

        private static GridConfigurationViewModel Get8Split()
        {
            // A 3x3 tile at the top left, three single cells down column 3, and four along row 3
            // fill a 4x4 grid: 9 + 3 + 4 = 16 cells.
            return new GridConfigurationViewModel(
                GridConfigurationMode.Standard,
                new[]
                {
                    new PlaceholderViewModel(0, 0, 3, 3),
                    new PlaceholderViewModel(3, 0, 1, 1),
                    new PlaceholderViewModel(3, 1, 1, 1),
                    new PlaceholderViewModel(3, 2, 1, 1),
                    new PlaceholderViewModel(0, 3, 1, 1),
                    new PlaceholderViewModel(1, 3, 1, 1),
                    new PlaceholderViewModel(2, 3, 1, 1),
                    new PlaceholderViewModel(3, 3, 1, 1)
                });
        }

        private static GridConfigurationViewModel Get9Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 3, 3);
        }

        private static GridConfigurationViewModel Get10Split()
        {
            // Two 2x2 tiles across the top and eight single cells in rows 2 and 3 fill a 4x4 grid.
            return new GridConfigurationViewModel(
                GridConfigurationMode.Standard,
                new[]
                {
                    new PlaceholderViewModel(0, 0, 2, 2),
                    new PlaceholderViewModel(2, 0, 2, 2),
                    new PlaceholderViewModel(0, 2, 1, 1),
                    new PlaceholderViewModel(1, 2, 1, 1),
                    new PlaceholderViewModel(2, 2, 1, 1),
                    new PlaceholderViewModel(3, 2, 1, 1),
                    new PlaceholderViewModel(0, 3, 1, 1),
                    new PlaceholderViewModel(1, 3, 1, 1),
                    new PlaceholderViewModel(2, 3, 1, 1),
                    new PlaceholderViewModel(3, 3, 1, 1)
                });
        }

        private static GridConfigurationViewModel Get10Split2()
        {
            // A 4x4 tile at the top left, four single cells down column 4, and five along row 4
            // fill a 5x5 grid: 16 + 4 + 5 = 25 cells.
            return new GridConfigurationViewModel(
                GridConfigurationMode.Standard,
                new[]
                {
                    new PlaceholderViewModel(0, 0, 4, 4),
                    new PlaceholderViewModel(4, 0, 1, 1),
                    new PlaceholderViewModel(4, 1, 1, 1),
                    new PlaceholderViewModel(4, 2, 1, 1),
                    new PlaceholderViewModel(4, 3, 1, 1),
                    new PlaceholderViewModel(0, 4, 1, 1),
                    new PlaceholderViewModel(1, 4, 1, 1),
                    new PlaceholderViewModel(2, 4, 1, 1),
                    new PlaceholderViewModel(3, 4, 1, 1),
                    new PlaceholderViewModel(4, 4, 1, 1)
                });
        }

        private static GridConfigurationViewModel Get13Split()
        {
            // A 2x2 tile at the top left, four single cells in columns 2 and 3 of rows 0 and 1,
            // and eight single cells in rows 2 and 3 fill a 4x4 grid.
            return new GridConfigurationViewModel(
                GridConfigurationMode.Standard,
                new[]
                {
                    new PlaceholderViewModel(0, 0, 2, 2),
                    new PlaceholderViewModel(2, 0, 1, 1),
                    new PlaceholderViewModel(3, 0, 1, 1),
                    new PlaceholderViewModel(2, 1, 1, 1),
                    new PlaceholderViewModel(3, 1, 1, 1),
                    new PlaceholderViewModel(0, 2, 1, 1),
                    new PlaceholderViewModel(1, 2, 1, 1),
                    new PlaceholderViewModel(2, 2, 1, 1),
                    new PlaceholderViewModel(3, 2, 1, 1),
                    new PlaceholderViewModel(0, 3, 1, 1),
                    new PlaceholderViewModel(1, 3, 1, 1),
                    new PlaceholderViewModel(2, 3, 1, 1),
                    new PlaceholderViewModel(3, 3, 1, 1)
                });
        }

        private static GridConfigurationViewModel Get15SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, 3, 5);
        }

        private static GridConfigurationViewModel Get15SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 5, 3);
        }

        private static GridConfigurationViewModel Get16Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 4, 4);
        }

        private static GridConfigurationViewModel Get25Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 5, 5);
        }

        private static GridConfigurationViewModel Get36Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 6, 6);
        }

        private static GridConfigurationViewModel CreateGridConfiguration(
            GridConfigurationMode gridConfigurationMode,
            int columns,
            int rows)
        {
            // Rows form the outer loop, so placeholders are ordered row by row with one-cell
            // sizes. Example: columns 2 and rows 3 give (column, row) pairs (0,0), (1,0), (0,1),
            // (1,1), (0,2), (1,2). Zero rows or columns give an empty array.
            var placeholders = Enumerable.Range(0, rows).SelectMany(row => Enumerable.Range(0, columns),
                (row, column) => new PlaceholderViewModel(column, row, 1, 1));

            // ToArray materializes the query, so the view model receives a fixed array rather than
            // a deferred sequence.
            return new GridConfigurationViewModel(gridConfigurationMode, placeholders.ToArray());
        }
    }
}

/*
 * Holds a fixed, ordered set of grid layouts plus, optionally, one extra current layout supplied
 * from outside. The constructor builds the twenty defaults once through static factory methods.
 * Uniform grids come from CreateGridConfiguration, while irregular ones list their placeholders by
 * hand. ViewConfigurations returns a fresh list with the current layout, if any, ahead of the
 * defaults. HasMatchingConfiguration compares only against the defaults.
 */
using Client.LiveView.Views.Data;
using System.Collections.Generic;
using System.Linq;
using GridConfigurationMode = Client.Views.Data.GridConfigurationMode;

namespace Client.LiveView.Views.Private.Data
{
    public class DefaultGridConfigurations : IGridConfigurations
    {
        /// <summary>
        /// Built once in the constructor and never changed afterwards; its order is the order
        /// callers see.
        /// </summary>
        readonly List<GridConfigurationViewModel> defaultConfigurations;
        /// <summary>
        /// Null until SetCurrentGridConfiguration is called, and null again if that is called with
        /// null.
        /// </summary>
        GridConfigurationViewModel currentGridConfiguration = null;

        public DefaultGridConfigurations()
        {
            // Twenty entries; their order here is the order ViewConfigurations yields after the
            // optional current layout.
            defaultConfigurations = new List<GridConfigurationViewModel> {
                Get1Split(), Get2SplitWide(), Get2SplitCorridor(), Get3SplitWide(), Get3SplitCorridor(), Get4Split(), Get4SplitPanorama(),
                Get6Split(), Get6SplitWide(), Get6SplitCorridor(), Get8Split(), Get9Split(), Get10Split(), Get10Split2(), Get13Split(),
                Get15SplitWide(), Get15SplitCorridor(), Get16Split(), Get25Split(), Get36Split()
            };
        }

        public IEnumerable<GridConfigurationViewModel> ViewConfigurations
        {
            get
            {
                // Copies into a new list on every call, so inserting the current layout, or a
                // caller changing the result, never alters defaultConfigurations.
                var availableConfigurations = new List<GridConfigurationViewModel>(defaultConfigurations);

                if (currentGridConfiguration != null)
                    availableConfigurations.Insert(0, currentGridConfiguration);

                return availableConfigurations;
            }
        }

        public void SetCurrentGridConfiguration(GridConfigurationViewModel gridConfiguration)
        {
            currentGridConfiguration = gridConfiguration;
        }

        public bool HasMatchingConfiguration(GridConfigurationViewModel gridConfiguration)
        {
            // Checks the defaults only: the layout set through SetCurrentGridConfiguration is not
            // compared, so a grid that matches only that layout gives false.
            return defaultConfigurations.Any(viewModel => viewModel.IsMatchingGrid(gridConfiguration));
        }

        static GridConfigurationViewModel Get1Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 1, 1);
        }

        static GridConfigurationViewModel Get2SplitWide()
        {
            // CreateGridConfiguration takes columns before rows, so this is one column by two
            // rows, with placeholders at column/row (0,0) and (0,1).
            return CreateGridConfiguration(GridConfigurationMode.Wide, 1, 2);
        }

        static GridConfigurationViewModel Get2SplitCorridor()
        {
            // Two columns by one row, the mirror of the Wide case, with placeholders at (0,0) and
            // (1,0).
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 2, 1);
        }

        static GridConfigurationViewModel Get3SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, 1, 3);
        }

        static GridConfigurationViewModel Get3SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 3, 1);
        }

        static GridConfigurationViewModel Get4Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 2, 2);
        }

        static GridConfigurationViewModel Get4SplitPanorama()
        {
            // Given by hand rather than generated: the first placeholder starts at column 1, row
            // 0, and the other three share row 4 at columns 0, 2 and 4.
            var placeholders = new[]
            {
                new PlaceholderViewModel(1, 0, 4, 4),
                new PlaceholderViewModel(0, 4, 2, 2),
                new PlaceholderViewModel(2, 4, 2, 2),
                new PlaceholderViewModel(4, 4, 2, 2)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, placeholders);
        }

        static GridConfigurationViewModel Get6Split()
        {
            // The first placeholder sits at the origin with both trailing values 2; the other five
            // use 1 and lie at column 2 (rows 0 and 1) and along row 2 (columns 0 to 2).
            var layout = new[]
            {
                new PlaceholderViewModel(0, 0, 2, 2),
                new PlaceholderViewModel(2, 0, 1, 1),
                new PlaceholderViewModel(2, 1, 1, 1),
                new PlaceholderViewModel(0, 2, 1, 1),
                new PlaceholderViewModel(1, 2, 1, 1),
                new PlaceholderViewModel(2, 2, 1, 1)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, layout);
        }

        static GridConfigurationViewModel Get6SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, 2, 3);
        }

        static GridConfigurationViewModel Get6SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 3, 2);
        }

        static GridConfigurationViewModel Get8Split()
        {
            // One placeholder at the origin with trailing values 3, then seven with 1 along column
            // 3 and row 3.
            var layout = new[]
            {
                new PlaceholderViewModel(0, 0, 3, 3),
                new PlaceholderViewModel(3, 0, 1, 1), new PlaceholderViewModel(3, 1, 1, 1), new PlaceholderViewModel(3, 2, 1, 1),
                new PlaceholderViewModel(0, 3, 1, 1), new PlaceholderViewModel(1, 3, 1, 1), new PlaceholderViewModel(2, 3, 1, 1),
                new PlaceholderViewModel(3, 3, 1, 1)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, layout);
        }

        static GridConfigurationViewModel Get9Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 3, 3);
        }

        static GridConfigurationViewModel Get10Split()
        {
            var layout = new[]
            {
                new PlaceholderViewModel(0, 0, 2, 2), new PlaceholderViewModel(2, 0, 2, 2),
                new PlaceholderViewModel(0, 2, 1, 1), new PlaceholderViewModel(1, 2, 1, 1), new PlaceholderViewModel(2, 2, 1, 1), new PlaceholderViewModel(3, 2, 1, 1),
                new PlaceholderViewModel(0, 3, 1, 1), new PlaceholderViewModel(1, 3, 1, 1), new PlaceholderViewModel(2, 3, 1, 1), new PlaceholderViewModel(3, 3, 1, 1)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, layout);
        }

        static GridConfigurationViewModel Get10Split2()
        {
            // Same pattern as Get8Split at size 4: one placeholder at the origin, then nine along
            // column 4 and row 4.
            var layout = new[]
            {
                new PlaceholderViewModel(0, 0, 4, 4), new PlaceholderViewModel(4, 0, 1, 1),
                new PlaceholderViewModel(4, 1, 1, 1), new PlaceholderViewModel(4, 2, 1, 1), new PlaceholderViewModel(4, 3, 1, 1),
                new PlaceholderViewModel(0, 4, 1, 1), new PlaceholderViewModel(1, 4, 1, 1), new PlaceholderViewModel(2, 4, 1, 1),
                new PlaceholderViewModel(3, 4, 1, 1), new PlaceholderViewModel(4, 4, 1, 1)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, layout);
        }

        static GridConfigurationViewModel Get13Split()
        {
            // Thirteen placeholders; the indentation lines entries up by column, with rows 2 and 3
            // each split over two source lines.
            var layout = new[]
            {
                new PlaceholderViewModel(0, 0, 2, 2), new PlaceholderViewModel(2, 0, 1, 1), new PlaceholderViewModel(3, 0, 1, 1),
                                                      new PlaceholderViewModel(2, 1, 1, 1), new PlaceholderViewModel(3, 1, 1, 1),
                new PlaceholderViewModel(0, 2, 1, 1), new PlaceholderViewModel(1, 2, 1, 1), new PlaceholderViewModel(2, 2, 1, 1),
                                                                                             new PlaceholderViewModel(3, 2, 1, 1),
                new PlaceholderViewModel(0, 3, 1, 1), new PlaceholderViewModel(1, 3, 1, 1), new PlaceholderViewModel(2, 3, 1, 1),
                                                                                             new PlaceholderViewModel(3, 3, 1, 1),
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, layout);
        }

        static GridConfigurationViewModel Get15SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, 3, 5);
        }

        static GridConfigurationViewModel Get15SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, 5, 3);
        }

        static GridConfigurationViewModel Get16Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 4, 4);
        }

        static GridConfigurationViewModel Get25Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 5, 5);
        }

        static GridConfigurationViewModel Get36Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, 6, 6);
        }

        static GridConfigurationViewModel CreateGridConfiguration(GridConfigurationMode gridConfigurationMode, int columns, int rows)
        {
            // Row-major order: the outer range is rows, the inner is columns, and each placeholder
            // gets (column, row, 1, 1). For example, columns 3 and rows 2 yield
            // (0,0),(1,0),(2,0),(0,1),(1,1),(2,1). Zero rows or zero columns gives an empty array.
            var layout = Enumerable.Range(0, rows).SelectMany(row => Enumerable.Range(0, columns), (row, column) => new PlaceholderViewModel(column, row, 1, 1));
            // ToArray runs the deferred query once, so the view model receives concrete
            // placeholders.
            return new GridConfigurationViewModel(gridConfigurationMode, layout.ToArray());
        }
    }
}

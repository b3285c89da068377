/*
 * Supplies the preset grid layouts and converts between their template cells and the cells of the
 * full grid sized by GridHelper. Each preset is a GridConfigurationViewModel whose placeholders
 * are in template units, either generated as a uniform columns-by-rows block by
 * CreateGridConfiguration or listed by hand. GetTemplateScale derives how many grid cells one
 * template cell covers. GetRowsAndColumns, GetMatchingPlaceHolder and GetLayoutIndex all multiply
 * template coordinates by those same factors, so a rectangle given in grid cells can be located in
 * a template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Views.Data;

namespace Client.Views.Add.Grid.Private
{
    public static class DefaultGridConfigurations
    {
        public static IReadOnlyList<GridConfigurationViewModel> GetGridConfigurations()
        {
            // The order of this list is the order callers receive. Every call constructs new view
            // models and placeholders, so changes to one returned instance don't carry into the
            // next call.
            return new List<GridConfigurationViewModel>
            {
                GetDynamicSplit(),
                Get1Split(),
                Get2SplitWide(),
                Get2SplitCorridor(),
                Get3SplitWide(),
                Get3SplitCorridor(),
                Get3SplitPanorama(),
                Get4Split(),
                Get4SplitPanorama(),
                Get4SplitPanorama2(),
                Get4SplitPanorama3(),
                Get5Split(),
                Get5SplitPanorama(),
                Get5SplitPanorama2(),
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
                Get36Split()
            };
        }

        /// <summary>
        /// Falls back to the full GridHelper size when conf is null or dynamic, so the dynamic
        /// preset's 1x1 template never drives the grid size. Otherwise the size is the template's
        /// Height and Width times the scale factors. With 12 grid rows and a Height of 3, rowScale
        /// is 4 and rows is 12. With a Height of 7 the scale stays 1 and rows is 7, which differs
        /// from GridHelper.Rows.
        /// </summary>
        public static void GetRowsAndColumns(this GridConfigurationViewModel conf, out int columns, out int rows)
        {
            rows = GridHelper.Rows;
            columns = GridHelper.Columns;

            if (conf == null || conf.GridConfigurationMode == GridConfigurationMode.Dynamic)
                return;

            conf.GetTemplateScale(out var rowScale, out var columnScale);
            rows = conf.Height * rowScale;
            columns = conf.Width * columnScale;
        }

        /// <summary>
        /// Yields unit placeholders in row-major order, all columns of row 0 first. For 2 columns
        /// and 2 rows the sequence is (column 0, row 0), (1, 0), (0, 1), (1, 1). Zero rows or
        /// columns give an empty sequence, and a negative count makes Enumerable.Range throw. The
        /// sequence is lazy, so each enumeration creates fresh placeholder objects.
        /// </summary>
        public static IEnumerable<PlaceholderViewModel> CreatePlaceHolders(int columns, int rows)
        {
            return Enumerable.Range(0, rows)
                .SelectMany(row => Enumerable.Range(0, columns), (row, column) => new PlaceholderViewModel(column, row, 1, 1));
        }

        /// <summary>
        /// Indicates how many grid rows and columns each template row and column spans.
        /// </summary>
        public static void GetTemplateScale(this GridConfigurationViewModel conf, out int rowScale, out int columnScale)
        {
            // The half-size test uses integer division, so with 12 grid rows any Height up to 6 is
            // scaled. Height 5 gives floor(12 / 5) = 2, leaving two grid rows unused. Height 7
            // fails the test and keeps a scale of 1.
            rowScale = conf.Height <= GridHelper.Rows / 2
                ? (int)Math.Floor((double)GridHelper.Rows / conf.Height)
                : 1;
            // Columns follow the same rule independently, so a template can be stretched on one
            // axis and not on the other.
            columnScale = conf.Width <= GridHelper.Columns / 2
                ? (int)Math.Floor((double)GridHelper.Columns / conf.Width)
                : 1;
        }

        /// <summary>
        /// Find the matching place holder!
        /// </summary>
        public static PlaceholderViewModel GetMatchingPlaceHolder(GridConfigurationViewModel conf, int row, int column, int width, int height)
        {
            // Expects a non-null conf and a rectangle in grid cells. The arguments come as row,
            // column, width, height, unlike the PlaceholderViewModel constructor's column, row,
            // width, height. Each template placeholder is scaled up and must match on all four
            // values exactly, so a rectangle that only overlaps a placeholder finds nothing. The
            // first match in Placeholders order wins and comes back as a new grid-scaled
            // PlaceholderViewModel, not the stored one.
            conf.GetTemplateScale(out int rowScale, out int colScale);

            foreach (var placeholder in conf.Placeholders)
            {
                int phRow = placeholder.Row * rowScale;
                int phCol = placeholder.Column * colScale;
                int phHei = placeholder.Height * rowScale;
                int phWid = placeholder.Width * colScale;

                if (phRow == row && phCol == column && phHei == height && phWid == width)
                {
                    // Return a scaled version of this placeholder adjusted to the current grid layout configuration.
                    return new PlaceholderViewModel(phCol, phRow, phWid, phHei);
                }
            }

            // Null when no placeholder scales to exactly this rectangle, which includes an empty
            // placeholder list.
            return null;
        }

        public static int GetLayoutIndex(GridConfigurationViewModel conf, int row, int column, int width, int height)
        {
            // Uses the same scaling and four-way match as GetMatchingPlaceHolder, so for any
            // rectangle the two agree: a null there corresponds to -1 here. Changing the
            // comparison in one without the other would make them disagree.
            conf.GetTemplateScale(out int rowScale, out int colScale);

            int iterIdx = 0;
            // The index is the position in conf.Placeholders. For hand-built presets it follows
            // the array order written below, and for generated ones it follows the row-major order
            // of CreatePlaceHolders. In a uniform 2x2 preset, the bottom-right placeholder is
            // index 3.
            foreach (var placeholder in conf.Placeholders)
            {
                int phRow = placeholder.Row * rowScale;
                int phCol = placeholder.Column * colScale;
                int phHei = placeholder.Height * rowScale;
                int phWid = placeholder.Width * colScale;

                if (phRow == row && phCol == column && phHei == height && phWid == width)
                {
                    // Return the current index for this grid layout.
                    return iterIdx;
                }
                iterIdx++;
            }

            // Returned when nothing matches, including for an empty placeholder list.
            return -1;
        }

        private static GridConfigurationViewModel GetDynamicSplit()
        {
            // Dynamic mode gets a single unit placeholder, but GetRowsAndColumns ignores the
            // template for this mode and sizes the grid from GridHelper.
            return CreateGridConfiguration(GridConfigurationMode.Dynamic, "dynamic", 1, 1);
        }

        private static GridConfigurationViewModel Get1Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, "one_split_standard", 1, 1);
        }

        private static GridConfigurationViewModel Get2SplitWide()
        {
            // CreateGridConfiguration takes columns before rows. This preset is one column by two
            // rows, and the corridor preset below is two columns by one row.
            return CreateGridConfiguration(GridConfigurationMode.Wide, "two_split_wide", 1, 2);
        }

        private static GridConfigurationViewModel Get2SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, "two_split_corridor", 2, 1);
        }

        private static GridConfigurationViewModel Get3SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, "three_split_wide", 1, 3);
        }

        private static GridConfigurationViewModel Get3SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, "three_split_corridor", 3, 1);
        }

        private static GridConfigurationViewModel Get3SplitPanorama()
        {
            // Hand-built layouts list placeholders as (column, row, width, height) in template
            // cells. Here a 6-wide, 4-tall placeholder fills the top and two 3-by-2 placeholders
            // split the bottom, covering a 6 by 6 template.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 6, 4),
                new PlaceholderViewModel(0, 4, 3, 2),
                new PlaceholderViewModel(3, 4, 3, 2)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, "three_split_panorama", placeholders);
        }

        private static GridConfigurationViewModel Get4Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, "four_split_standard", 2, 2);
        }

        private static GridConfigurationViewModel Get4SplitPanorama()
        {
            // The top placeholder starts at column 1 and is 4 wide, so template columns 0 and 5
            // stay uncovered in rows 0 to 3. The three 2-by-2 placeholders below cover all six
            // columns.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(1, 0, 4, 4),
                new PlaceholderViewModel(0, 4,2, 2),
                new PlaceholderViewModel(2, 4,2, 2),
                new PlaceholderViewModel(4, 4,2, 2)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, "four_split_panorama", placeholders);
        }

        private static GridConfigurationViewModel Get4SplitPanorama2()
        {
            // Same bottom row as the previous preset, but the top placeholder spans all six
            // columns.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 6, 4),
                new PlaceholderViewModel(0, 4, 2, 2),
                new PlaceholderViewModel(2, 4, 2, 2),
                new PlaceholderViewModel(4, 4, 2, 2)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, "four_split_panorama2", placeholders);
        }

        private static GridConfigurationViewModel Get4SplitPanorama3()
        {
            // Two 4-by-3 placeholders stack on the left and two 2-by-3 placeholders on the right,
            // each side filling six rows.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 4, 3),
                new PlaceholderViewModel(0, 3, 4, 3),
                new PlaceholderViewModel(4, 0, 2, 3),
                new PlaceholderViewModel(4, 3, 2, 3)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, "four_split_panorama3", placeholders);
        }

        private static GridConfigurationViewModel Get5Split()
        {
            // Two 3-by-2 placeholders on top and three 2-by-2 below cover six columns and four
            // rows.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 3, 2),
                new PlaceholderViewModel(3, 0, 3, 2),
                new PlaceholderViewModel(0, 2, 2, 2),
                new PlaceholderViewModel(2, 2, 2, 2),
                new PlaceholderViewModel(4, 2, 2, 2)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, "five_split_standard", placeholders);
        }

        private static GridConfigurationViewModel Get5SplitPanorama()
        {
            // The left side matches the third four-way panorama. The right side is split into
            // three 2-by-2 placeholders instead of two.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 4, 3),
                new PlaceholderViewModel(0, 3, 4, 3),
                new PlaceholderViewModel(4, 0, 2, 2),
                new PlaceholderViewModel(4, 2, 2, 2),
                new PlaceholderViewModel(4, 4, 2, 2)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, "five_split_panorama", placeholders);
        }

        private static GridConfigurationViewModel Get5SplitPanorama2()
        {
            // Three 4-by-2 placeholders stack on the left, while the two 3-by-3 ones start at
            // column 4, so this template reaches seven columns across six rows.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 4, 2),
                new PlaceholderViewModel(0, 2, 4, 2),
                new PlaceholderViewModel(0, 4, 4, 2),
                new PlaceholderViewModel(4, 0, 3, 3),
                new PlaceholderViewModel(4, 3, 3, 3)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Panorama, "five_split_panorama2", placeholders);
        }

        private static GridConfigurationViewModel Get6Split()
        {
            // One 2-by-2 placeholder in the top-left corner, with five unit placeholders along the
            // right column and bottom row, fills a 3 by 3 template.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 2, 2),
                new PlaceholderViewModel(2, 0, 1, 1),
                new PlaceholderViewModel(2, 1, 1, 1),
                new PlaceholderViewModel(0, 2, 1, 1),
                new PlaceholderViewModel(1, 2, 1, 1),
                new PlaceholderViewModel(2, 2, 1, 1)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, "six_split_standard", placeholders);
        }

        private static GridConfigurationViewModel Get6SplitWide()
        {
            return CreateGridConfiguration(GridConfigurationMode.Wide, "six_split_wide", 2, 3);
        }

        private static GridConfigurationViewModel Get6SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, "six_split_corridor", 3, 2);
        }

        private static GridConfigurationViewModel Get8Split()
        {
            // A 3-by-3 placeholder plus a unit column on the right and a unit row along the bottom
            // fills 4 by 4.
            PlaceholderViewModel[] placeholders =
            {
                new PlaceholderViewModel(0, 0, 3, 3),
                new PlaceholderViewModel(3, 0, 1, 1),
                new PlaceholderViewModel(3, 1, 1, 1),
                new PlaceholderViewModel(3, 2, 1, 1),
                new PlaceholderViewModel(0, 3, 1, 1),
                new PlaceholderViewModel(1, 3, 1, 1),
                new PlaceholderViewModel(2, 3, 1, 1),
                new PlaceholderViewModel(3, 3, 1, 1)
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, "eight_split_standard", placeholders);
        }

        private static GridConfigurationViewModel Get9Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, "nine_split_standard", 3, 3);
        }

        private static GridConfigurationViewModel Get10Split()
        {
            // Two 2-by-2 placeholders across the top and eight unit placeholders in rows 2 and 3
            // fill 4 by 4.
            PlaceholderViewModel[] placeholders =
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
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, "ten_split_standard", placeholders);
        }

        private static GridConfigurationViewModel Get10Split2()
        {
            // A 4-by-4 placeholder with unit placeholders down column 4 and along row 4 fills 5 by
            // 5. The shared corner cell (4, 4) is listed last, so its layout index is 9.
            PlaceholderViewModel[] placeholders =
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
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, "ten_split_standard_2", placeholders);
        }

        private static GridConfigurationViewModel Get13Split()
        {
            // A 2-by-2 placeholder at top left, four units beside it and two full unit rows below
            // fill 4 by 4 with thirteen entries.
            PlaceholderViewModel[] placeholders =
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
            };
            return new GridConfigurationViewModel(GridConfigurationMode.Standard, "thirteen_split_standard", placeholders);
        }

        private static GridConfigurationViewModel Get15SplitWide()
        {
            // Five columns by three rows. The corridor variant below swaps them to three columns
            // by five rows.
            return CreateGridConfiguration(GridConfigurationMode.Wide, "fifteen_split_wide",3, 5);
        }

        private static GridConfigurationViewModel Get15SplitCorridor()
        {
            return CreateGridConfiguration(GridConfigurationMode.Corridor, "fifteen_split_corridor", 5, 3);
        }

        private static GridConfigurationViewModel Get16Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, "sixteen_split_standard", 4, 4);
        }

        private static GridConfigurationViewModel Get25Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, "twentyfive_split_standard", 5, 5);
        }

        private static GridConfigurationViewModel Get36Split()
        {
            return CreateGridConfiguration(GridConfigurationMode.Standard, "thirtysix_split_standard", 6, 6);
        }

        private static GridConfigurationViewModel CreateGridConfiguration(GridConfigurationMode gridConfigurationMode, string automationId, int columns, int rows)
        {
            // ToArray materializes the lazy sequence once, so the configuration holds a fixed set
            // of placeholder objects in row-major order.
            PlaceholderViewModel[] placeholders = CreatePlaceHolders(columns, rows).ToArray();
            return new GridConfigurationViewModel(gridConfigurationMode, automationId, placeholders);
        }
    }
}

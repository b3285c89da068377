using System.Windows;
using Client.Common.Telemetering;
using Client.Properties;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.Status;

namespace Client.Views.Add.Grid.Private
{
    /// <summary>
    /// Grid coordinates are in cells. Throughout this class the value named rows bounds the X telvonex
    /// (column, width) and columns bounds the Y telvonex (row, height).
    /// </summary>
    internal static class GridHelper
    {
        private static GridConfigurationViewModel GetGridConfig()
        {
            // New grids start in dynamic mode with no template placeholders.
            return new GridConfigurationViewModel(GridConfigurationMode.Dynamic, "dynamic", new PlaceholderViewModel[] { });
        }

        public static bool IsDefaultGrid(ViewBase view)
        {
            // A default grid cell is a filler StatusViewModel flagged IgnoreForEdit with no view
            // frame. These never block placement and are left out of change detection.
            return view.ViewFrame == null && ((view is StatusViewModel statusViewModel) && statusViewModel.IgnoreForEdit);
        }

        /// <summary>
        /// Every non-placeholder child must hold a GridLayoutItem, or the Cast throws
        /// InvalidCastException. Returns true when the cell count differs, or when some original
        /// item has no child with the same position, size, view frame and forced quality.
        /// </summary>
        public static bool IsChanged(IReadOnlyList<LayoutItem> originalLayoutItems, GridViewModel grid)
        {
            // filter grid placeholders so we only save actual cameras that were added
            var changedChildren = grid.Children.Where(c => !IsDefaultGrid(c)).Select(c => c.LayoutItem).Cast<GridLayoutItem>().ToList();

            // number of cells changed?
            if (originalLayoutItems.Count() != changedChildren.Count())
            {
                return true;
            }

            // camera layout changed?
            return originalLayoutItems.Cast<GridLayoutItem>().Any(o => !changedChildren.Any(c =>
                                o.Row == c.Row &&
                                o.Column == c.Column &&
                                o.Height == c.Height &&
                                o.Width == c.Width &&
                                IsSameViewFrame(o, c) &&
                                o.ForcedQuality == c.ForcedQuality
                            ));
        }

        public static Size? FindBestSize(ICollection<ViewBase> children, GridConfigurationViewModel conf, ViewBase target, Size requestedSize, bool forceUniform = false)
        {
            // Only targets whose layout item has no view frame are resized here. Any other target,
            // or a non-grid layout item, yields null. The target is ignored for collisions, so it
            // can grow over its own cells.
            if (!(target.LayoutItem is GridLayoutItem i) || target.LayoutItem.ViewFrame != null)
            {
                return null;
            }

            return FindBestSize(children, conf, new Point(i.Column, i.Row), requestedSize, forceUniform, target);
        }

        /// <summary>
        /// Tries to find a valid resize size radiating around the requested size, starting from the given pos
        /// </summary>
        /// <param name="children">All chidren</param>
        /// <param name="conf">Currently used grid config</param>
        /// <param name="pos">The target starting position</param>
        /// <param name="requestedSize">The requested size to resize to</param>
        /// <param name="forceUniform">Force the returned result to be always an square</param>
        /// <param name="toIgnore">The single layout view model that we want to ignore during collision evaluation.
        /// This is the item for which we are trying to find a free spot for.</param>
        /// <returns>The size that the resizing throb should be, null if cannot be resized there</returns>
        public static Size? FindBestSize(ICollection<ViewBase> children, GridConfigurationViewModel conf, Point pos, Size requestedSize, bool forceUniform = false, ViewBase toIgnore = null)
        {
            // Size.Empty, which has a negative width, means no request was made.
            if (requestedSize.IsEmpty)
            {
                return null;
            }

            DefaultGridConfigurations.GetRowsAndColumns(conf, out int rows, out int columns);

            // Candidates are tried by descending area. OrderByDescending is stable, so at equal
            // area the wider one wins: 2x2 comes before 1x4.
            List<Size> options = new();
            // Caps the request at the space left to the grid edge. Example on 12x12: pos (10,3)
            // with a 4x4 request gives a max of 2 by 4.
            Size max = new(Math.Min(requestedSize.Width, rows - pos.X), Math.Min(requestedSize.Height, columns - pos.Y));

            // populate list of available options
            for (var w = max.Width; w > 0; w--)
            {
                for (var h = max.Height; h > 0; h--)
                {
                    var size = new Size(w, h);

                    options.Add(size);
                }
            }

            // evaluate if any of these are valid
            var best = options.OrderByDescending(s => s.Height * s.Width).FirstOrDefault(s => IsValid(children, conf, toIgnore, (int)pos.X, (int)pos.Y, (int)s.Width, (int)s.Height));

            if (best.Width == 0)
            {
                return null;
            }

            if (best.IsEmpty || !forceUniform)
            {
                return best;
            }

            // A square of the shorter side lies inside the valid best area at the same position,
            // so it needs no revalidation. Example: 2x4 becomes 2x2.
            var side = best.Width < best.Height ? best.Width : best.Height;

            return new Size(side, side);
        }

        /// <summary>
        /// Scans the top row first, left to right, and returns the first free top-left corner.
        /// Fails with pos (0,0) when children is null or when size exceeds the grid, since then the
        /// loops never run.
        /// </summary>
        public static bool TryFindEmptyPosition(ICollection<ViewBase> children, GridConfigurationViewModel conf, Size size, out Point pos)
        {
            if (children == null)
            {
                pos = new Point();
                return false;
            }

            DefaultGridConfigurations.GetRowsAndColumns(conf, out int rows, out int columns);
            for (var r = 0; r < columns - size.Height + 1; r++)
            {
                for (var c = 0; c < rows - size.Width + 1; c++)
                {
                    if (IsValid(children, conf, null, c, r, (int)size.Width, (int)size.Height))
                    {
                        pos = new Point(c, r);
                        return true;
                    }
                }
            }

            pos = new Point();
            return false;
        }

        // fill all empty grid placeholders with StatusViewModel views
        public static void RepairStatusViewModels(GridViewModel grid, GridConfigurationViewModel conf)
        {
            // Cells with no child get a 1x1 placeholder. Cells holding a real view lose their
            // placeholders. Cells covered only by placeholders are kept.
            DefaultGridConfigurations.GetRowsAndColumns(conf, out int rows, out int columns);

            // Changes are collected and applied after the scan, so grid.Children is not modified
            // while it is queried and every cell is judged against the same starting state.
            var add = new List<ViewBase>();
            var remove = new List<ViewBase>();

            //find editable area
            for (var row = 0; row < columns; row++)
            {
                for (var column = 0; column < rows; column++)
                {
                    var childrenInCell = grid.Children.Where(c => (c.LayoutItem is GridLayoutItem i) && i.Column <= column && i.Column + i.Width > column && i.Row <= row && (i.Row + i.Height) > row).ToList();

                    if (!childrenInCell.Any())
                    {
                        // grid.Children.Count() does not change during the scan, so all
                        // placeholders added in one pass share this LayoutIndex.
                        var status = new StatusViewModel(new GridLayoutItem(null, column, row, 1, 1, grid.Children.Count()), grid, grid.TabId)
                        {
                            IsEditMode = true,
                            IgnoreForEdit = true,
                        };

                        add.Add(status);
                    }

                    // if everything but default grid items, then just remove default grids
                    // otherwise remove whole cell
                    else if (childrenInCell.Any(c => !IsDefaultGrid(c)))
                    {
                        if (childrenInCell.Any(IsDefaultGrid))
                        {
                            remove.AddRange(childrenInCell.Where(IsDefaultGrid));
                        }
                    }
                }
            }

            // reset all status outside current scope
            for (var row = 0; row < grid.ViewFrame.RowCount; row++)
            {
                for (var column = 0; column < grid.ViewFrame.ColumnCount; column++)
                {
                    if (row < columns && column < rows)
                    {
                        continue;
                    }

                    var childrenInCell = grid.Children.Where(c => IsDefaultGrid(c) && (c.LayoutItem is GridLayoutItem i) && i.Column <= column && i.Column + i.Width > column && i.Row <= row && (i.Row + i.Height) > row).ToList();
                    if (childrenInCell.Any())
                    {
                        remove.AddRange(childrenInCell);
                    }
                }
            }

            // Removals run before additions. Each change updates both Children and the frame's
            // LayoutItems to keep them in step.
            foreach (var view in remove)
            {
                grid.Children.Remove(view);
                grid.ViewFrame.LayoutItems.Remove(view.LayoutItem);
            }

            foreach (var view in add)
            {
                grid.Children.Add(view);
                grid.ViewFrame.LayoutItems.Add(view.LayoutItem);
            }

            grid.ViewFrame.RefreshColumnRowCount();
        }

        /// <summary>
        /// Finds the child at the given position
        /// </summary>
        /// <param name="children">All children to look through</param>
        /// <param name="target">The target we are looking for the collision for</param>
        /// <param name="column">The column to look for</param>
        /// <param name="row">The row to look for</param>
        /// <returns>The child that is on the target position, otherwise null</returns>
        public static ViewBase GetChild(ICollection<ViewBase> children, ViewBase target, int column, int row)
        {
            // Placeholders and the target itself are never returned. A child spanning several
            // cells is found from any of them.
            return children.FirstOrDefault(c => c != target && !IsDefaultGrid(c) && c.LayoutItem is GridLayoutItem i && i.Column <= column && i.Column + i.Width > column && i.Row <= row && (i.Row + i.Height) > row);
        }

        /// <summary>
        /// Returns if the given position is valid to be put there
        /// </summary>
        /// <param name="children">All grids children as ICollection</param>
        /// <param name="target">The target that is trying to get placed</param>
        /// <param name="x">The x position that is requested</param>
        /// <param name="y">The y position that is requested</param>
        /// <param name="width">The width that is requested</param>
        /// <param name="height">The height that is requested</param>
        public static bool IsValid(ICollection<ViewBase> children, GridConfigurationViewModel conf, ViewBase target, int x, int y, int width, int height)
        {
            // validate boundaries
            DefaultGridConfigurations.GetRowsAndColumns(conf, out var rows, out var columns);
            // The edge is inclusive of the last cell: with rows 12, x 10 and width 2 is valid,
            // width 3 is not.
            if (x + width > rows || y + height > columns)
            {
                return false;
            }

            // make sure we are not overlapping any other children
            for (var r = y; r < (y + height); r++)
            {
                for (var c = x; c < (x + width); c++)
                {
                    // Placeholders and the target never count as overlaps. The cost grows with
                    // width × height × children.
                    if (children.Any(child => child != target && !IsDefaultGrid(child) && child.LayoutItem is GridLayoutItem i && i.Column <= c && i.Column + i.Width > c && i.Row <= r && (i.Row + i.Height) > r))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static void UpdateLayoutIndexAfterConfiguration(GridViewModel grid, GridConfigurationViewModel conf)
        {
            // Dynamic grids have no template index to derive.
            if (conf.GridConfigurationMode == GridConfigurationMode.Dynamic)
            {
                return;
            }

            // ToList snapshots the children first. The cast requires every non-placeholder child
            // to hold a GridLayoutItem.
            foreach (var child in grid.Children.Where(c => !IsDefaultGrid(c)).ToList())
            {
                var i = (GridLayoutItem)child.LayoutItem;
                i.LayoutIndex = DefaultGridConfigurations.GetLayoutIndex(conf, i.Row, i.Column, i.Width, i.Height);
            }
        }

        public static void UpdateGridConfiguration(GridViewModel grid, GridConfigurationViewModel conf)
        {
            var toModify = new List<ViewBase>();

            // Placeholder coordinates are in template cells. rows scales Row and Height, columns
            // scales Column and Width. Example: with scale 4, template Column 1 Width 1 becomes
            // Column 4 Width 4.
            DefaultGridConfigurations.GetTemplateScale(conf, out var rows, out var columns);

            var count = 0;
            var toAdd = new List<ViewBase>();
            if (conf.GridConfigurationMode != GridConfigurationMode.Dynamic)
            {
                // use already existing children
                toModify = grid.Children.Where(c => c.LayoutItem.ViewFrame != null).OrderBy(c => c.LayoutItem.LayoutIndex).ToList();

                foreach (var place in conf.Placeholders)
                {
                    var modifyView = toModify.FirstOrDefault();
                    if (modifyView != null)
                    {
                        toModify.RemoveAt(0);
                        var i = (GridLayoutItem)modifyView.LayoutItem;
                        i.Column = place.Column * columns;
                        i.Width = place.Width * columns;
                        i.Row = place.Row * rows;
                        i.Height = place.Height * rows;
                        i.LayoutIndex = count;
                    }
                    else
                    {
                        // These fillers lack IgnoreForEdit, so unlike those from
                        // RepairStatusViewModels they count as real cells and block placement.
                        var status = new StatusViewModel(new GridLayoutItem(null, place.Column * columns, place.Row * rows, place.Width * columns, place.Height * rows, count), grid, grid.TabId)
                        {
                            IsEditMode = true
                        };

                        toAdd.Add(status);
                    }

                    count++;
                }
            }

            // remove already added default views
            foreach (var o in grid.Children.Where(c => c.ViewFrame == null).ToList())
            {
                grid.ViewFrame.LayoutItems.Remove(o.LayoutItem);
                grid.Children.Remove(o);
            }

            // reset already existing views, which do not conform anymore
            foreach (var o in toModify)
            {
                grid.ViewFrame.LayoutItems.Remove(o.LayoutItem);
                grid.Children.Remove(o);
            }

            // add new views, which are not yet contained in the grid
            foreach (var o in toAdd)
            {
                grid.ViewFrame.LayoutItems.Add(o.LayoutItem);
                grid.Children.Add(o);
            }

            // repair faulty data
            RepairStatusViewModels(grid, conf);

            UpdateLayoutIndexAfterConfiguration(grid, conf);
        }

        public static GridViewFrame CreateGrid(ContainerViewFrame parent, LayoutItem item)
        {
            // item must be null or carry a ViewFrame; the ?. only guards item itself.
            var viewFrame = new GridViewFrame(item?.ViewFrame.Id, item?.ViewFrame.Version, item?.ViewFrame.ServerId ?? parent.ServerId)
            {
                Name = item?.ViewFrame.Name ?? parent.GetUniqueViewFrameName(Resources.Views_New_GridViewFrameName),
                GridConfig = GetGridConfig()
            };

            // default size of 12x12 if we have no template (or other source) to copy from
            viewFrame.Height = Rows;
            viewFrame.Width = Columns;

            // A non-grid source keeps its identity and name but contributes no cells.
            if (!(item?.ViewFrame is GridViewFrame gItem))
            {
                return viewFrame;
            }

            // are we using vertically / horizontally more than we need?
            var forceRows = gItem.RowCount <= (Rows / 2);
            // Only an telvonex using at most half of the 12 cells is scaled up, by floor(12 / count).
            // Example: 3x3 scales by 4, so cell (1,1) of size 1 becomes (4,4) of size 4. Five rows
            // scale by 2 and use 10 rows; seven rows stay unscaled.
            var forceColumn = gItem.ColumnCount <= (Columns / 2);

            // get conversion from current valid build format 3x3, to 12x12 default grid
            var rowMultiplier = forceRows ? (int)Math.Floor((double)Rows / gItem.RowCount) : 1;
            var colMultiplier = forceColumn ? (int)Math.Floor((double)Columns / gItem.ColumnCount) : 1;

            // copy grid with modified coordinates
            foreach (var i in gItem.LayoutItems.Select(i => i.Clone()).Cast<GridLayoutItem>())
            {
                // Items are cloned, so the source frame keeps its coordinates.
                i.Column *= colMultiplier;
                i.Width *= colMultiplier;
                i.Row *= rowMultiplier;
                i.Height *= rowMultiplier;
                viewFrame.LayoutItems.Add(i);
            }

            return viewFrame;
        }

        public static int Columns => 12;

        public static int Rows => 12;

        /// <summary>
        /// Move and Resize margins applied for masking
        /// </summary>
        public static int ResizeMoveMargin => 5;

        /// <summary>
        /// Size of the icons used for resizing and moving
        /// </summary>
        public static int ResizeIconSize => 18 + 2 * ResizeMoveMargin;

        private static bool IsSameViewFrame(LayoutItem o, LayoutItem c)
        {
            // Two missing frames count as the same. A missing original against a present one does
            // not.
            return ((o.ViewFrame == null && c.ViewFrame == null) ||
                (o.ViewFrame != null && o.ViewFrame.IsSameViewFrame(c.ViewFrame)));
        }
    }
}

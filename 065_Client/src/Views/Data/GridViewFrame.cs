/*
 * Keeps two parallel descriptions of grid cells in step: the inherited LayoutItems collection and
 * the Placeholders list of GridConfig. Both hold column, row, width and height per index.
 * UpdateGridConfig copies geometry from layout items into placeholders, and UpdateLayoutItems
 * copies it back. Each of the two also adds or trims entries until the counts match. Setting
 * GridConfig pushes its placeholders into LayoutItems at once. DeepCopy and UpdateObject run both
 * syncs in that order, and ArrangeLayoutItems lays cells out as a near-square of 1x1 cells.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Themes.Svg;
using System.ComponentModel;

namespace Client.Views.Data
{
    public class GridViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// The parameterless constructor and the full constructor both call Init, and the
        /// ServerId-only constructor chains to the full one. Every construction path therefore
        /// starts with a GridConfig.
        /// </summary>
        public GridViewFrame()
        {
            Init();
        }
        public GridViewFrame(ServerId serverId) : this(null, null, serverId)
        {
        }
        public GridViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Init();
        }
        public override string IconTemplateKey => IconKeys.SplitIconTemplate;

        public override string TelemetryName => "Grid";

        /// <summary>
        /// Setting a non-null config reshapes LayoutItems to its placeholders straight away.
        /// Setting null is stored but leaves LayoutItems untouched.
        /// </summary>
        public GridConfigurationViewModel GridConfig
        {
            get => Get<GridConfigurationViewModel>();
            set
            {
                Set(value);
                if (value is null) return;
                UpdateLayoutItems(value);
            }
        }

        /// <summary>
        /// Width and Height are stored values, separate from the derived ColumnCount and RowCount.
        /// Only DeepCopy and UpdateObject copy them.
        /// </summary>
        public int Width
        {
            get => Get<int>();
            set => Set(value);
        }
        public int Height
        {
            get => Get<int>();
            set => Set(value);
        }

        //'Width' of the grid, calculated from all LayoutItems
        //1 column = (LayoutItem)x.Width == 1
        public int ColumnCount => LayoutItems.Any() ? LayoutItems.Cast<GridLayoutItem>().Max(item => item.Column + item.Width) : 0;

        //'Height' of the grid, calculated from all LayoutItems
        //1 Row = (LayoutItem)x.Height == 1
        public int RowCount => LayoutItems.Any() ? LayoutItems.Cast<GridLayoutItem>().Max(item => item.Row + item.Height) : 0;

        /// <summary>
        /// GridConfig must be non-null here, since Placeholders is read without a check. Example
        /// with 3 layout items and 5 placeholders: the first 3 placeholders are overwritten, the
        /// loop does nothing for i=3 and i=4, and the while loop removes the last 2. With 5 items
        /// and 3 placeholders, 3 are overwritten and 2 are appended.
        /// </summary>
        public void UpdateGridConfig(LayoutItemsCollection layoutItems)
        {
            ArgumentNullException.ThrowIfNull(layoutItems);

            // Math.Max lets the loop reach surplus layout items. Surplus placeholders match
            // neither branch and are removed by the trim below.
            var countOfIterations = Math.Max(layoutItems.Count(), GridConfig.Placeholders.Count);
            for (int i = 0; i < countOfIterations; i++)
            {
                if (i < layoutItems.Count() && i < GridConfig.Placeholders.Count)
                {
                    var placeholder = GridConfig.Placeholders[i];
                    // Every item must be a GridLayoutItem, or the cast throws.
                    var layoutItem = (GridLayoutItem)layoutItems[i];
                    placeholder.Column = layoutItem.Column;
                    placeholder.Row = layoutItem.Row;
                    placeholder.Width = layoutItem.Width;
                    placeholder.Height = layoutItem.Height;
                }
                else if (i >= GridConfig.Placeholders.Count)
                {
                    var layoutItem = (GridLayoutItem)layoutItems[i];
                    var newPlaceholder = new PlaceholderViewModel(layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height);
                    GridConfig.Placeholders.Add(newPlaceholder);
                }
            }

            // Drops placeholders from the end until the count equals the layout item count.
            while (GridConfig.Placeholders.Count > layoutItems.Count())
                GridConfig.Placeholders.RemoveAt(GridConfig.Placeholders.Count - 1);
        }

        /// <summary>
        /// Mirrors UpdateGridConfig in the other direction and also renumbers LayoutIndex to each
        /// item's position. Trimming removes surplus layout items from the end, together with the
        /// view frames they hold.
        /// </summary>
        public void UpdateLayoutItems(GridConfigurationViewModel gridConfig)
        {
            ArgumentNullException.ThrowIfNull(gridConfig);

            var countOfIterations = Math.Max(LayoutItems.Count(), gridConfig.Placeholders.Count);
            for (int i = 0; i < countOfIterations; i++)
            {
                if (i < LayoutItems.Count() && i < gridConfig.Placeholders.Count)
                {
                    var placeholder = gridConfig.Placeholders[i];
                    var layoutItem = (GridLayoutItem)LayoutItems[i];
                    layoutItem.Column = placeholder.Column;
                    layoutItem.Row = placeholder.Row;
                    layoutItem.Width = placeholder.Width;
                    layoutItem.Height = placeholder.Height;
                    // After this, LayoutIndex equals the item's position in the list for every
                    // matched item.
                    layoutItem.LayoutIndex = i;
                }
                else if (i >= LayoutItems.Count())
                {
                    var placeholder = gridConfig.Placeholders[i];
                    // Items added here carry no view frame and take index i, so numbering stays
                    // contiguous.
                    var newLayoutItem = new GridLayoutItem(default, placeholder.Column, placeholder.Row, placeholder.Width, placeholder.Height, i);
                    LayoutItems.Add(newLayoutItem);
                }
            }

            while (LayoutItems.Count() > gridConfig.Placeholders.Count)
                LayoutItems.RemoveAt(LayoutItems.Count() - 1);
        }

        /// <summary>
        /// The new instance runs Init, so it starts with a fresh GridConfig until DeepCopy rebuilds
        /// it.
        /// </summary>
        public override ViewFrame CreateInstanceForClone() => new GridViewFrame(Id, Version, ServerId);

        /// <summary>
        /// The order matters. Placeholders are first rebuilt from the clone's layout items, then
        /// pushed back. If the order were reversed, the clone's layout items would be reshaped to
        /// the fresh default config and their copied geometry would be lost.
        /// </summary>
        public override void DeepCopy(ViewFrame clone)
        {
            var cloneFrame = (GridViewFrame)clone;
            base.DeepCopy(cloneFrame);
            cloneFrame.Width = Width;
            cloneFrame.Height = Height;
            cloneFrame.UpdateGridConfig(cloneFrame.LayoutItems);
            // Leaves placeholder and layout item counts equal and LayoutIndex numbered 0..n-1.
            cloneFrame.UpdateLayoutItems(cloneFrame.GridConfig);
        }

        /// <summary>
        /// Changes only LayoutItems; GridConfig placeholders keep their old geometry until
        /// UpdateGridConfig runs. Padding items have no view frame and LayoutIndex 0.
        /// </summary>
        public void ArrangeLayoutItems()
        {
            // Example with 5 items: squareSize = ceil(sqrt 5) = 3 and squareHeight = ceil(5/3) =
            // 2. The collection is padded to 6 items, placed row-major at
            // (0,0),(1,0),(2,0),(0,1),(1,1),(2,1). With 10 items it becomes 4 columns by 3 rows,
            // padded to 12.
            var squareSize = (int)Math.Ceiling(Math.Sqrt(LayoutItems.Count()));
            var squareHeight = (int)Math.Ceiling((double)LayoutItems.Count() / squareSize);

            // fill up to standard grid size
            while (LayoutItems.Count() < squareSize * squareHeight)
                LayoutItems.Add(new GridLayoutItem(null, 0, 0, 1, 1, 0));

            var row = 0;
            var column = 0;
            foreach (GridLayoutItem element in LayoutItems)
            {
                element.Column = column;
                element.Row = row;
                element.Width = 1;
                element.Height = 1;

                column++;
                // Wraps to the next row once a row holds squareSize cells.
                if (column == squareSize)
                {
                    column = 0;
                    row++;
                }
            }
        }

        /// <summary>
        /// ColumnCount and RowCount are computed from LayoutItems, so no Set raises a change for
        /// them. This raises it by hand. Example: a cell at column 0 with width 2 and one at column
        /// 2 with width 1 give ColumnCount max(2, 3) = 3.
        /// </summary>
        public void RefreshColumnRowCount()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ColumnCount)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(RowCount)));
        }

        /// <summary>
        /// Replaces all items with one new CameraViewFrame per camera, each wrapped in a 1x1 cell.
        /// LayoutIndex counts up from 0, but every cell sits at column 0, row 0 until something
        /// repositions it.
        /// </summary>
        internal void SetCameras(List<CameraModel> cameraList)
        {
            LayoutItems.Clear();
            int layoutIndex = 0;

            foreach (var cam in cameraList)
            {
                var viewFrame = new CameraViewFrame(ServerId) { Name = cam.Name, Camera = cam };
                LayoutItems.Add(new GridLayoutItem(viewFrame, 0, 0, 1, 1, layoutIndex));
                layoutIndex++;
            }
        }

        /// <summary>
        /// Same as SetCameras, but the given view frames are placed into the new items as they are,
        /// not cloned.
        /// </summary>
        internal void SetViewFrames(List<ViewFrame> viewFrames)
        {
            LayoutItems.Clear();
            int layoutIndex = 0;

            foreach (var viewFrame in viewFrames)
            {
                LayoutItems.Add(new GridLayoutItem(viewFrame, 0, 0, 1, 1, layoutIndex));
                layoutIndex++;
            }
        }

        /// <summary>
        /// The model must be a GridViewFrame, or the cast throws. After the base merge it syncs
        /// placeholders from layout items and back. It then raises the count notifications, because
        /// the layout may have changed shape.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var gridViewFrame = (GridViewFrame)model;
            bool retval = base.UpdateObject(gridViewFrame, parameter);
            Width = gridViewFrame.Width;
            Height = gridViewFrame.Height;
            UpdateGridConfig(LayoutItems);
            UpdateLayoutItems(GridConfig);
            RefreshColumnRowCount();

            return retval;
        }

        /// <summary>
        /// Goes through the GridConfig setter, so LayoutItems is also reshaped to the new config's
        /// placeholders.
        /// </summary>
        private void Init()
        {
            GridConfig = new GridConfigurationViewModel(GridConfigurationMode.Standard, "dynamic");
        }
    }
}

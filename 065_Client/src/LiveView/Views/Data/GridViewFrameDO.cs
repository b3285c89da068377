/*
 * Holds a live view grid whose LayoutItems are GridLayoutItemDO cells with column, row, width and
 * height, next to a GridConfigurationViewModel holding one placeholder per cell. UpdateGridConfig
 * and UpdateLayoutItems copy geometry in opposite directions: they match entries by position, then
 * grow or trim the target to the source's length. Assigning a new GridConfig over an existing one
 * runs UpdateLayoutItems through the property callback. SetHotspot and UnsetHotspot replace a cell
 * in place with one that wraps or unwraps a HotspotViewFrameDO, cloning the inner view frame, and
 * SetHotspot first clears any other hotspot. Other methods swap cells, arrange them into a
 * near-square, or fill the grid from cameras.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using GridConfigurationMode = Client.Views.Data.GridConfigurationMode;

#endregion

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a grid layout for showing cameras in live view
    /// </summary>
    public class GridViewFrameDO : ContainerViewFrameDO
    {
        #region Fields

        /// <summary>
        /// DependencyProperty as the backing store for GridConfig.
        /// </summary>
        public static readonly DependencyProperty GridConfigProperty = DependencyProperty.Register("GridConfig", typeof(GridConfigurationViewModel), typeof(GridViewFrameDO), new PropertyMetadata(GridConfig_PropertyChanged));

        /// <summary>
        /// DependencyProperty as the backing store for Height.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(int), typeof(GridViewFrameDO));

        /// <summary>
        /// DependencyProperty as the backing store for Width.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(int), typeof(GridViewFrameDO));

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GridViewFrameDO()
        {
            // Init assigns GridConfig for the first time, and the callback ignores that because
            // OldValue is null, so construction leaves LayoutItems untouched.
            this.Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database id</param>
        /// <param name="version">Database version</param>
        /// <param name="serverId">Server id</param>
        public GridViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            this.Init();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Replacing a non-null value with another non-null value rewrites LayoutItems from the new
        /// placeholders. Setting the first value or null changes nothing else.
        /// </summary>
        public GridConfigurationViewModel GridConfig
        {
            get { return (GridConfigurationViewModel)GetValue(GridConfigProperty); }
            set { SetValue(GridConfigProperty, value); }
        }

        /// <summary>
        /// Gets or sets the total width of the layout
        /// </summary>
        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the total height of the layout
        /// </summary>
        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Gets the column count
        /// </summary>
        public int ColumnCount
        {
            get
            {
                if (!this.LayoutItems.Any())
                {
                    return 0;
                }

                // Cells are zero-based and span Width columns, so the count is the furthest right
                // edge. For example, a cell at column 0 with width 2 and another at column 2 with
                // width 1 give max(2, 3) = 3.
                return this.LayoutItems.Cast<GridLayoutItemDO>().Max(item => item.Column + item.Width);
            }
        }

        /// <summary>
        /// Gets the row count
        /// </summary>
        public int RowCount
        {
            get
            {
                if (!this.LayoutItems.Any())
                {
                    return 0;
                }

                // This works the same way for rows: a cell at row 1 with height 2 gives 3.
                return this.LayoutItems.Cast<GridLayoutItemDO>().Max(item => item.Row + item.Height);
            }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Updates the layout configuration based on the layout items configuration
        /// </summary>
        /// <param name="layoutItems">Layout items to update from</param>
        public void UpdateGridConfig(LayoutItemDOCollection layoutItems)
        {
            if (layoutItems == null)
            {
                throw new ArgumentNullException("layoutItems");
            }

            // The loop runs over the longer list. Shared positions are copied and extra layout
            // items become new placeholders. With 6 items and 4 placeholders, 4 are copied and 2
            // are added. With 4 items and 6 placeholders, indices 4 and 5 match neither branch,
            // and the trim below removes them.
            int count = Math.Max(layoutItems.Count, this.GridConfig.Placeholders.Count);

            for (int i = 0; i < count; i++)
            {
                if (i < layoutItems.Count && i < this.GridConfig.Placeholders.Count)
                {
                    PlaceholderViewModel ph = this.GridConfig.Placeholders[i];
                    GridLayoutItemDO gridItem = (GridLayoutItemDO)layoutItems[i];
                    ph.Column = gridItem.Column;
                    ph.Row = gridItem.Row;
                    ph.Width = gridItem.Width;
                    ph.Height = gridItem.Height;
                }
                else if (i >= this.GridConfig.Placeholders.Count)
                {
                    // This branch is reached only while i is below layoutItems.Count, because
                    // count is the larger length, so the index is valid.
                    GridLayoutItemDO gridItem = (GridLayoutItemDO)layoutItems[i];
                    PlaceholderViewModel ph = new PlaceholderViewModel(gridItem.Column, gridItem.Row, gridItem.Width, gridItem.Height);
                    this.GridConfig.Placeholders.Add(ph);
                }
            }

            while (this.GridConfig.Placeholders.Count > layoutItems.Count)
            {
                // Trimming works from the end, so the placeholders that remain keep their
                // positions matched to the layout items.
                this.GridConfig.Placeholders.RemoveAt(this.GridConfig.Placeholders.Count - 1);
            }
        }

        /// <summary>
        /// Updates the layout item configuration based on the grid configuration
        /// </summary>
        /// <param name="gridConfig">Grid configuration to update from</param>
        public void UpdateLayoutItems(GridConfigurationViewModel gridConfig)
        {
            if (gridConfig == null)
            {
                throw new ArgumentNullException("gridConfig");
            }

            // This mirrors UpdateGridConfig in the other direction. It also sets each surviving
            // item's LayoutIndex to its position i, so afterwards LayoutIndex equals list position
            // for every item.
            int count = Math.Max(this.LayoutItems.Count, gridConfig.Placeholders.Count);

            for (int i = 0; i < count; i++)
            {
                if (i < this.LayoutItems.Count && i < gridConfig.Placeholders.Count)
                {
                    PlaceholderViewModel ph = gridConfig.Placeholders[i];
                    GridLayoutItemDO gridItem = (GridLayoutItemDO)this.LayoutItems[i];
                    gridItem.Column = ph.Column;
                    gridItem.Row = ph.Row;
                    gridItem.Width = ph.Width;
                    gridItem.Height = ph.Height;
                    gridItem.LayoutIndex = i;
                }
                else if (i >= this.LayoutItems.Count)
                {
                    PlaceholderViewModel ph = gridConfig.Placeholders[i];
                    // New cells carry no view frame and are marked not owned.
                    GridLayoutItemDO gridItem = new GridLayoutItemDO(null, false, ph.Column, ph.Row, ph.Width, ph.Height, i);
                    this.LayoutItems.Add(gridItem);
                }
            }

            while (this.LayoutItems.Count > gridConfig.Placeholders.Count)
            {
                // Surplus cells are dropped from the end, so the cells at lower indices keep the
                // positions matched to the placeholders.
                this.LayoutItems.RemoveAt(this.LayoutItems.Count - 1);
            }
        }

        /// <summary>
        /// Swaps two items in the layout
        /// </summary>
        /// <param name="index1">Index of the first item</param>
        /// <param name="index2">Index of the second item</param>
        public void SwapLayoutItems(int index1, int index2)
        {
            // Geometry and LayoutIndex are exchanged first, then the two objects trade list
            // positions. Each position therefore keeps its geometry but shows the other item's
            // view frame. For example, index 0 at (0,0) and index 3 at (1,1) end with item2 at
            // position 0 with (0,0) and item1 at position 3 with (1,1).
            GridLayoutItemDO item1 = (GridLayoutItemDO)this.LayoutItems[index1];
            GridLayoutItemDO item2 = (GridLayoutItemDO)this.LayoutItems[index2];

            // The clone serves only as a snapshot of item2's values, which are overwritten before
            // item1 reads them.
            GridLayoutItemDO item2Clone = (GridLayoutItemDO)item2.Clone();

            item2.Column = item1.Column;
            item2.Row = item1.Row;
            item2.Width = item1.Width;
            item2.Height = item1.Height;
            item2.LayoutIndex = item1.LayoutIndex;

            item1.Column = item2Clone.Column;
            item1.Row = item2Clone.Row;
            item1.Width = item2Clone.Width;
            item1.Height = item2Clone.Height;
            item1.LayoutIndex = item2Clone.LayoutIndex;

            // RemoveAt followed by Insert keeps the list length constant, so index2 still points
            // at the same slot after index1 is replaced.
            this.LayoutItems.RemoveAt(index1);
            this.LayoutItems.Insert(index1, item2);

            this.LayoutItems.RemoveAt(index2);
            this.LayoutItems.Insert(index2, item1);
        }

        /// <summary>
        /// Sets hotspot
        /// </summary>
        /// <param name="index">Layout item to set hotspot</param>
        public void SetHotspot(int index)
        {
            GridLayoutItemDO layoutItem = (GridLayoutItemDO)this.LayoutItems[index];

            if (layoutItem.ViewFrameDO is HotspotViewFrameDO)
            {
                throw new ArgumentException("Cannot set hotspot. Index is already a hotspot", "index");
            }

            // Clearing any other hotspot first keeps at most one hotspot in the grid. UnsetHotspot
            // replaces cells in place, so index and layoutItem still refer to the target cell.
            this.UnsetAllHotspots();

            ViewFrameDO newViewFrame = layoutItem.ViewFrameDO;
            bool newIsOwned = layoutItem.ViewIsOwned;
            ViewFrameDO newViewDO = null;

            if (newViewFrame != null)
            {
                // The inner view is a copy. When the cell owned its view, the copy's Id and
                // Version are cleared so it carries none of the original's database identity.
                newViewDO = (ViewFrameDO)newViewFrame.Clone();
                if (layoutItem.ViewIsOwned)
                {
                    newViewDO.Id = null;
                    newViewDO.Version = null;
                }
            }
            else
            {
                // An empty cell becomes a hotspot whose initial item has a null view and is not
                // owned.
                newIsOwned = false;
            }

            HotspotViewFrameDO newFrameParent = new HotspotViewFrameDO();
            newFrameParent.InitialLayoutItem = new HotspotLayoutItemDO(newViewDO, newIsOwned);

            // The replacement owns the hotspot frame and keeps the old geometry and LayoutIndex.
            // It goes into the same list position via RemoveAt and Insert.
            GridLayoutItemDO newLayout = new GridLayoutItemDO(newFrameParent, true, layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height, layoutItem.LayoutIndex);

            this.LayoutItems.RemoveAt(index);
            this.LayoutItems.Insert(index, newLayout);
        }

        /// <summary>
        /// Unsets hotspot
        /// </summary>
        /// <param name="index">Layout item to unset hotspot</param>
        public void UnsetHotspot(int index)
        {
            GridLayoutItemDO layoutItem = (GridLayoutItemDO)this.LayoutItems[index];

            if (!(layoutItem.ViewFrameDO is HotspotViewFrameDO))
            {
                throw new ArgumentException("Cannot unset hotspot. Index is not a hotspot", "index");
            }

            HotspotViewFrameDO hotspotFrame = (HotspotViewFrameDO)layoutItem.ViewFrameDO;
            // The view to restore is the one stored in the hotspot's InitialLayoutItem, which is
            // the frame's last layout item.
            ViewFrameDO initialViewFrame = hotspotFrame.InitialLayoutItem.ViewFrameDO;
            ViewFrameDO initialViewDO = null;

            if (initialViewFrame != null)
            {
                // As in SetHotspot, the restored view is a clone, with its database identity
                // cleared when the stored item owned it.
                initialViewDO = (ViewFrameDO)initialViewFrame.Clone();
                if (hotspotFrame.InitialLayoutItem.ViewIsOwned)
                {
                    initialViewDO.Id = null;
                    initialViewDO.Version = null;
                }
            }

            // The ownership flag comes from the stored initial item, so a hotspot created on an
            // empty cell restores an empty, not-owned cell.
            GridLayoutItemDO newLayout = new GridLayoutItemDO(initialViewDO, hotspotFrame.InitialLayoutItem.ViewIsOwned, layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height, layoutItem.LayoutIndex);
            this.LayoutItems.RemoveAt(index);
            this.LayoutItems.Insert(index, newLayout);
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // The id constructor runs Init, giving the clone a standard GridConfig. UpdateObject
            // then copies state and rebuilds its placeholders from the copied cells.
            GridViewFrameDO retval = new GridViewFrameDO(this.Id, this.Version, this.ServerId);

            retval.UpdateObject(this);

            return retval;
        }

        /// <summary>
        /// The column count is ceil(sqrt(n)) and the row count is however many rows are needed for
        /// n items. For 5 items, square = 3 and rectangle = ceil(5/3) = 2, so one dummy cell is
        /// added to reach 6, laid out as 3 columns by 2 rows.
        /// </summary>
        public void ArrangeLayoutItems()
        {
            // Find squares
            int square = (int)Math.Ceiling(Math.Sqrt(this.LayoutItems.Count));
            int rectangle = (int)Math.Ceiling((double)this.LayoutItems.Count / (double)square);

            // Insert dummy elements
            while (this.LayoutItems.Count < (square * rectangle))
            {
                // Dummy cells have no view, are not owned, and have LayoutIndex 0.
                this.LayoutItems.Add(new GridLayoutItemDO(null, false, 0, 0, 1, 1, 0));
            }

            int row = 0;
            int column = 0;
            // Cells are placed row-major as 1x1 blocks, with the column wrapping to 0 when it
            // reaches square. LayoutIndex and GridConfig are not changed here.
            foreach (GridLayoutItemDO item in this.LayoutItems)
            {
                item.Column = column;
                item.Row = row;
                item.Width = 1;
                item.Height = 1;
                column++;
                if (column == square)
                {
                    column = 0;
                    row++;
                }
            }
        }

        internal void SetCameras(List<CameraDO> cameraList)
        {
            // Existing cells are discarded, and each camera becomes an owned CameraViewFrameDO
            // cell in list order with LayoutIndex counting from 0. Column, row, width and height
            // are all left at 0.
            this.LayoutItems.Clear();
            int layoutIndex = 0;
            foreach (CameraDO camera in cameraList)
            {
                CameraViewFrameDO cameraViewFrame = new CameraViewFrameDO(this.ServerId);
                cameraViewFrame.Name = camera.Name;
                cameraViewFrame.CameraInfo = camera;
                this.LayoutItems.Add(new GridLayoutItemDO(cameraViewFrame, true, 0, 0, 0, 0, layoutIndex));
                layoutIndex++;
            }
        }

        #endregion Public methods

        #region Protected methods

        ///<inheritdoc />
        protected override bool UpdateObject(Common.DbDo dependencyObject)
        {
            GridViewFrameDO updateObject = dependencyObject as GridViewFrameDO;
            // The base copy runs first so that LayoutItems already holds the copied cells when the
            // placeholders are rebuilt from them below.
            bool retVal = base.UpdateObject(updateObject);

            this.Width = updateObject.Width;
            this.Height = updateObject.Height;

            this.UpdateGridConfig(this.LayoutItems);

            return retVal;
        }

        #endregion Protected methods

        #region Private methods

        private void Init()
        {
            // Every new grid starts with a configuration in Standard mode.
            this.GridConfig = new GridConfigurationViewModel(GridConfigurationMode.Standard);
        }

        private static void GridConfig_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This skips the first assignment from Init and any clearing to null, so only a real
            // replacement drives the layout rewrite.
            if (e.OldValue == null || e.NewValue == null)
            {
                return;
            }

            // The callback is static, so the owning grid is recovered from the dependency object
            // before its cells are updated.
            GridViewFrameDO gridFrame = (GridViewFrameDO)d;
            gridFrame.UpdateLayoutItems(e.NewValue as GridConfigurationViewModel);
        }

        private void UnsetAllHotspots()
        {
            // UnsetHotspot swaps the cell in place without changing the list length, so indices
            // stay valid while the loop continues.
            for (int i = 0; i < this.LayoutItems.Count; i++)
            {
                HotspotViewFrameDO viewFrame = this.LayoutItems[i].ViewFrameDO as HotspotViewFrameDO;
                if (viewFrame != null)
                {
                    this.UnsetHotspot(i);
                }
            }
        }

        #endregion Private methods
    }
}

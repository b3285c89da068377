/*
 * Holds a grid of views as an ordered list of GridLayoutItem cells and keeps that list in step
 * with a GridConfigurationViewModel whose placeholders describe the same cells. Assigning
 * GridConfig calls UpdateLayoutItems, which reshapes the items to match the placeholders, while
 * UpdateGridConfig copies geometry the other way. Both pair entries by list position, so the i-th
 * placeholder and the i-th item describe one cell. SetHotspot replaces a cell's item with one
 * whose view is a HotspotViewFrame wrapping a copy of the former view, and UnsetHotspot restores
 * the copy held by that frame. Swapping, arranging and bulk assignment rewrite the items in place,
 * and UpdateObject re-syncs both lists after a copy.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using Client.Views.Add.Grid.Private;
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common;
using GridConfigurationMode = Client.Views.Data.GridConfigurationMode;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// View frame containing a grid of cameras.
    /// </summary>
    public class GridViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridViewFrame"/> class.
        /// </summary>
        public GridViewFrame()
        {
            // Every constructor ends up here or at the three-argument one, so each new frame
            // starts with a Standard configuration that has no placeholders.
            this.Init();
        }

        /// <summary>
        /// Initializes a new, unsaved instance of the <see cref="GridViewFrame"/> class on a server.
        /// </summary>
        public GridViewFrame(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridViewFrame"/> class.
        /// </summary>
        /// <param name="id">The favorite id.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server ID.</param>
        public GridViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            this.Init();
        }

        #region Public properties
        /// <summary>
        /// Get the grid configuration.
        /// </summary>
        public GridConfigurationViewModel GridConfig
        {
            get
            {
                return Get<GridConfigurationViewModel>();
            }
            set
            {
                // The value is stored before the null check, so assigning null clears the
                // configuration without touching LayoutItems.
                Set(value);

                if (value == null)
                {
                    return;
                }

                // Assigning a configuration reshapes LayoutItems at once; with zero placeholders,
                // as from Init, the trimming loop in UpdateLayoutItems removes every layout item.
                this.UpdateLayoutItems(value);
            }
        }

        /// <summary>
        /// Get the grid width.
        /// </summary>
        public int Width { get { return Get<int>(); } set { Set(value); } }
        /// <summary>
        /// Get the grid height.
        /// </summary>
        public int Height { get { return Get<int>(); } set { Set(value); } }

        #endregion

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        /// <value>
        /// The column count.
        /// </value>
        public int ColumnCount
        {
            get
            {
                // An empty grid reports zero before the fallback below is reached, since Max on an
                // empty sequence would throw.
                if (!LayoutItems.Any())
                {
                    return 0;
                }

                // When Width equals GridHelper.Columns it is returned as is, without looking at
                // the items.
                if (this.Width == GridHelper.Columns)
                {
                    return this.Width;
                }

                // Otherwise the count is the furthest right edge of any cell; for example, cells
                // at column 0 width 2 and column 2 width 1 give 3. Cast throws if any item is not
                // a GridLayoutItem.
                return this.LayoutItems.Cast<GridLayoutItem>().Max(item => item.Column + item.Width);
            }
        }

        /// <summary>
        /// Gets the number of rows.
        /// </summary>
        /// <value>
        /// The row count.
        /// </value>
        public int RowCount
        {
            get
            {
                if (!LayoutItems.Any())
                {
                    return 0;
                }

                // Height is compared with GridHelper.Rows here, and Height is returned
                // when they match.
                if (this.Height == GridHelper.Rows)
                {
                    return this.Height;
                }

                // Same rule on rows: a cell at row 1 with height 2 has a bottom edge of 3, so that
                // is the count if no cell reaches further.
                return this.LayoutItems.Cast<GridLayoutItem>().Max(item => item.Row + item.Height);
            }
        }

        #region Public methods

        /// <summary>
        /// Updates the grid configuration to correspond to the current children in the View.
        /// </summary>
        public void UpdateGridConfig(LayoutItemsCollection layoutItems)
        {
            if (layoutItems == null)
            {
                throw new ArgumentNullException("layoutItems");
            } 
            
            // Entries are paired by list position. For example, 5 items and 3 placeholders update
            // the first 3 placeholders and append 2 more, while 3 items and 5 placeholders update
            // 3 and leave the last 2 to the trimming loop.
            int numOfLayoutItems = Math.Max(layoutItems.Count, GridConfig.Placeholders.Count);
            for (int i = 0; i < numOfLayoutItems; i++)
            {
                if (i < layoutItems.Count && i < GridConfig.Placeholders.Count)
                {
                    var placeholder = GridConfig.Placeholders[i];
                    var gridLayoutItem = (GridLayoutItem)layoutItems[i];
                    placeholder.Column = gridLayoutItem.Column;
                    placeholder.Row = gridLayoutItem.Row;
                    placeholder.Width = gridLayoutItem.Width;
                    placeholder.Height = gridLayoutItem.Height;
                }
                else if (i >= GridConfig.Placeholders.Count)
                {
                    // Reached only when i is past the placeholders but still inside layoutItems;
                    // each Add raises the placeholder count to i + 1, so later indexes take this
                    // branch too.
                    var layoutItem = (GridLayoutItem)layoutItems[i];
                    var placeholder = new PlaceholderViewModel(layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height);
                    GridConfig.Placeholders.Add(placeholder);
                }
            }

            // Drops trailing placeholders that no item matched, leaving exactly one placeholder
            // per layout item.
            while (GridConfig.Placeholders.Count > layoutItems.Count)
            {
                GridConfig.Placeholders.RemoveAt(GridConfig.Placeholders.Count - 1);
            }
        }

        /// <summary>
        /// Updates the children of the view to correspond to the current grid.
        /// </summary>
        public void UpdateLayoutItems(GridConfigurationViewModel gridConfig)
        {
            if (gridConfig == null)
            {
                throw new ArgumentNullException("gridConfig");
            }

            // Mirrors UpdateGridConfig in the other direction; pairing again follows list
            // position, and each kept item also has its LayoutIndex reset to that position.
            int numOfLayoutItems = Math.Max(LayoutItems.Count, gridConfig.Placeholders.Count);
            for (int i = 0; i < numOfLayoutItems; i++)
            {
                if (i < LayoutItems.Count && i < gridConfig.Placeholders.Count)
                {
                    var placeholder = gridConfig.Placeholders[i];
                    var gridLayoutItem = (GridLayoutItem)LayoutItems[i];
                    gridLayoutItem.Column = placeholder.Column;
                    gridLayoutItem.Row = placeholder.Row;
                    gridLayoutItem.Width = placeholder.Width;
                    gridLayoutItem.Height = placeholder.Height;
                    gridLayoutItem.LayoutIndex = i;
                }
                else if (i >= LayoutItems.Count)
                {
                    var placeholder = gridConfig.Placeholders[i];
                    // Extra placeholders become empty cells with no view frame, not owned, and a
                    // LayoutIndex equal to their position.
                    var layoutItem = new GridLayoutItem(null, false, placeholder.Column, placeholder.Row, placeholder.Width, placeholder.Height, i);
                    LayoutItems.Add(layoutItem);
                }
            }

            while (LayoutItems.Count > gridConfig.Placeholders.Count)
            {
                LayoutItems.RemoveAt(LayoutItems.Count - 1);
            }
        }

        /// <summary>
        /// Swaps the specified layout items.
        /// </summary>
        /// <param name="index1">First layout item index.</param>
        /// <param name="index2">Second layout item index.</param>
        public void SwapLayoutItems(int index1, int index2)
        {
            var layoutItem1 = (GridLayoutItem)this.LayoutItems[index1];
            // Item 2 is cloned first because the next block overwrites its geometry before item 1
            // needs the old values; the casts throw if either item is not a GridLayoutItem.
            var layoutItem2 = (GridLayoutItem)this.LayoutItems[index2];

            // Make a copy of item2
            var layoutItem2Clone = (GridLayoutItem)layoutItem2.Clone();

            // Overwrite item 2
            layoutItem2.Column = layoutItem1.Column;
            layoutItem2.Row = layoutItem1.Row;
            layoutItem2.Width = layoutItem1.Width;
            layoutItem2.Height = layoutItem1.Height;
            layoutItem2.LayoutIndex = layoutItem1.LayoutIndex;

            // Overwrite item 1
            layoutItem1.Column = layoutItem2Clone.Column;
            layoutItem1.Row = layoutItem2Clone.Row;
            layoutItem1.Width = layoutItem2Clone.Width;
            layoutItem1.Height = layoutItem2Clone.Height;
            layoutItem1.LayoutIndex = layoutItem2Clone.LayoutIndex;

            // Reorder
            if (index1 > index2)
            {
                // After the field exchange each object moves into the other's slot, so every slot
                // keeps its former column, row, size and LayoutIndex but now shows the other view.
                // Each RemoveAt is paired with an Insert at the same index, so the count and other
                // positions do not change.
                LayoutItems.RemoveAt(index1);
                LayoutItems.Insert(index1, layoutItem2);

                LayoutItems.RemoveAt(index2);
                LayoutItems.Insert(index2, layoutItem1);
            }
            else
            {
                LayoutItems.RemoveAt(index2);
                LayoutItems.Insert(index2, layoutItem1);

                LayoutItems.RemoveAt(index1);
                LayoutItems.Insert(index1, layoutItem2);
            }
        }

        /// <summary>
        /// Sets the hotspot.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetHotspot(int index)
        {
            var layoutItem = (GridLayoutItem)this.LayoutItems[index];

            // Rejecting a cell that is already a hotspot also means UnsetAllHotspots below will
            // not replace this item, so the reference read above stays current.
            if (layoutItem.ViewFrame is HotspotViewFrame)
            {
                throw new ArgumentException("Cannot set hotspot. Index is already a hotspot", "index");
            }

            // Any other hotspot cell is turned back into its former view before this one is made.
            this.UnsetAllHotspots();

            var innerViewFrame = layoutItem.ViewFrame;
            var innerViewIsOwned = layoutItem.ViewIsOwned;
            ViewFrame innerViewFrameClone = null;

            if (innerViewFrame != null)
            {
                innerViewFrameClone = (ViewFrame)innerViewFrame.Clone();

                // An owned inner view is copied with Id and Version cleared, the same state the
                // ServerId constructor gives a new unsaved frame; a view that is not owned keeps
                // both.
                if (layoutItem.ViewIsOwned)
                {
                    innerViewFrameClone.Id = null;
                    innerViewFrameClone.Version = null;
                }
            }
            else
            {
                // With no inner view there is nothing to own, so ownership is recorded as false.
                innerViewIsOwned = false;
            }

            var hotspotViewFrame = new HotspotViewFrame();
            hotspotViewFrame.InitialLayoutItem = new HotspotLayoutItem(innerViewFrameClone, innerViewIsOwned);

            // The new cell owns the hotspot frame, keeps the old cell's geometry and LayoutIndex,
            // and replaces the old item at the same index.
            var newLayoutItem = new GridLayoutItem(hotspotViewFrame, true, layoutItem.Column, layoutItem.Row, layoutItem.Width, layoutItem.Height, layoutItem.LayoutIndex);
                       
            LayoutItems.RemoveAt(index);
            LayoutItems.Insert(index, newLayoutItem);
        }

        /// <summary>
        /// Removes the hotspot.
        /// </summary>
        /// <param name="index">The index.</param>
        public void UnsetHotspot(int index)
        {
            var layoutItem = this.LayoutItems[index] as GridLayoutItem;

            // Precedence reads this as (is HotspotViewFrame) == false, which also holds for a null
            // item, so a missing or non-hotspot cell only logs a warning.
            if (layoutItem?.ViewFrame is HotspotViewFrame == false)
            {
                Log.Warn("Cannot unset hotspot. Is not a hotspot: {0}, {1}", Name, layoutItem?.ViewFrame?.Name ?? index.ToString(System.Globalization.CultureInfo.InvariantCulture));
                return;
            }

            var hotspotViewFrame = (HotspotViewFrame)layoutItem.ViewFrame;

            // With no initial layout item there is no view to restore, so the cell is left as a
            // hotspot.
            if (hotspotViewFrame.InitialLayoutItem == null)
            {
                Log.Warn("Cannot unset hotspot. Does not have a reference to the initial view frame: {0}, {1}", this.Name, hotspotViewFrame.Name);
                return;
            }

            var innerViewFrame = hotspotViewFrame.InitialLayoutItem.ViewFrame;
            ViewFrame newInnerViewFrame = null;

            if (innerViewFrame != null)
            {
                newInnerViewFrame = (ViewFrame)innerViewFrame.Clone();

                // Ownership comes from the initial item recorded by SetHotspot, and an owned view
                // is again copied without Id and Version.
                if (hotspotViewFrame.InitialLayoutItem.ViewIsOwned)
                {
                    newInnerViewFrame.Id = null;
                    newInnerViewFrame.Version = null;
                }
            }

            // As in SetHotspot, geometry and LayoutIndex carry over and the item at index is
            // replaced in place.
            var newLayoutItem = new GridLayoutItem(
                newInnerViewFrame,
                hotspotViewFrame.InitialLayoutItem.ViewIsOwned,
                layoutItem.Column,
                layoutItem.Row,
                layoutItem.Width,
                layoutItem.Height,
                layoutItem.LayoutIndex);

            LayoutItems.RemoveAt(index);
            LayoutItems.Insert(index, newLayoutItem);
        }

        /// <summary>
        /// Clone the instance.
        /// </summary>
        public override object Clone()
        {
            // The constructor runs Init first; UpdateObject then copies state from this instance
            // and rebuilds the placeholders from the copied items.
            var retVal = new GridViewFrame(Id, Version, this.ServerId);
            retVal.UpdateObject(this);

            return retVal;
        }

        /// <summary>
        /// Arranges the layout items in an even grid of single cells, adding empty items to fill the last row.
        /// </summary>
        public void ArrangeLayoutItems()
        {
            // Columns are the rounded-up square root of the count and rows just enough to hold
            // every item; for example, 5 items give 3 columns and 2 rows, so one empty 1x1 item is
            // added to reach 6.
            var columns = (int)Math.Ceiling(Math.Sqrt(LayoutItems.Count));
            var rows = (int)Math.Ceiling((double)LayoutItems.Count / columns);
            while (LayoutItems.Count < columns * rows)
            {
                LayoutItems.Add(new GridLayoutItem(null, false, 0, 0, 1, 1, 0));
            }

            int row = 0, column = 0;
            // Cells are filled row by row in list order; LayoutIndex is left unchanged, so padding
            // items keep 0.
            foreach (GridLayoutItem layoutItem in LayoutItems)
            {
                layoutItem.Column = column;
                layoutItem.Row = row;
                layoutItem.Width = 1;
                layoutItem.Height = 1;

                ++column;

                // With 3 columns the fourth item wraps to column 0 of row 1.
                if (column == columns)
                {
                    column = 0;
                    ++row;
                }
            }
        }

        /// <summary>
        /// Assigns new camera models to the layout items.
        /// </summary>
        /// <param name="cameraList">The camera list.</param>
        internal void SetCameras(List<CameraModel> cameraList)
        {
            // Existing items are discarded; each camera then gets a newly created, owned
            // CameraViewFrame on this frame's server, named after the camera.
            LayoutItems.Clear();

            int layoutItemIndex = 0;
            foreach (var c in cameraList)
            {
                var model = new CameraViewFrame(ServerId);
                model.Name = c.Name;
                model.Camera = c;

                // Every item starts as a 1x1 cell at (0, 0); only LayoutIndex, counted from 0 in
                // list order, tells them apart.
                LayoutItems.Add(new GridLayoutItem(model, true, 0, 0, 1, 1, layoutItemIndex));
                layoutItemIndex++;
            }
        }

        /// <summary>
        /// Assigns new view frames to the layout items.
        /// </summary>
        /// <param name="viewFrames">The view frames.</param>
        internal void SetViewFrames(List<ViewFrame> viewFrames)
        {
            LayoutItems.Clear();

            int layoutItemIndex = 0;
            foreach (var c in viewFrames)
            {
                // The given frames are placed as they are, without cloning, and marked owned by
                // their items.
                LayoutItems.Add(new GridLayoutItem(c, true, 0, 0, 1, 1, layoutItemIndex));
                layoutItemIndex++;
            }
        }

        #endregion

        #region Private/protected methods

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="model">The model.</param>
        protected override bool UpdateObject(DatabaseModel model)
        {
            var newViewFrame = (GridViewFrame)model;
            var retVal = base.UpdateObject(newViewFrame);

            // After Width and Height are copied, placeholders are rebuilt from the copied items
            // and pushed back, which renumbers each item's LayoutIndex to its list position.
            this.Width = newViewFrame.Width;
            this.Height = newViewFrame.Height;
            this.UpdateGridConfig(this.LayoutItems);
            this.UpdateLayoutItems(this.GridConfig);

            // ColumnCount and RowCount are computed and have no setters, so their change is
            // announced here.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ColumnCount"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RowCount"));

            return retVal;
        }

        /// <summary>
        /// Inits this instance.
        /// </summary>
        private void Init()
        {
            this.GridConfig = new GridConfigurationViewModel(GridConfigurationMode.Standard);
        }

        /// <summary>
        /// Converts grid to normal, grid items without hotspots.
        /// </summary>
        private void UnsetAllHotspots()
        {
            // UnsetHotspot replaces an item at the same index without changing the count, so
            // walking by index stays aligned with the list.
            for (int i = 0; i < LayoutItems.Count; i++)
            {
                var layoutItem = LayoutItems[i];
                var hotspotViewFrame = layoutItem.ViewFrame as HotspotViewFrame;

                if (hotspotViewFrame != null)
                {
                    this.UnsetHotspot(i);
                }
            }
        }

        #endregion
    }
}

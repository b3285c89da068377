#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;

#endregion

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// LayoutItemDO
    /// </summary>
    public abstract class LayoutItemDO : Common.DbDo, ICloneable
    {
        #region Fields

        /// <summary>
        /// DependencyProperty as the backing store for IsRemoved.
        /// </summary>
        public static readonly DependencyProperty IsRemovedProperty = DependencyProperty.Register("IsRemoved", typeof(bool), typeof(LayoutItemDO), new PropertyMetadata(IsRemoved_PropertyCallback));

        /// <summary>
        /// DependencyProperty as the backing store for ViewFrameDO.
        /// </summary>
        public static readonly DependencyProperty ViewFrameDOProperty = DependencyProperty.Register("ViewFrameDO", typeof(ViewFrameDO), typeof(LayoutItemDO));

        /// <summary>
        /// DependencyProperty as the backing store for LayoutIndex.
        /// </summary>
        public static readonly DependencyProperty LayoutIndexProperty = DependencyProperty.Register("LayoutIndex", typeof(int), typeof(LayoutItemDO));

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serverId">Server</param>
        /// <param name="viewFrameDO">ViewFrame</param>
        /// <param name="viewIsOwned">Is ViewFrameDO owned by this instance</param>
        protected LayoutItemDO(ServerId serverId, ViewFrameDO viewFrameDO, bool viewIsOwned)
            : base(null, null, serverId)
        {
            // ViewIsOwned is set before ViewFrameDO so it already holds its final value when the
            // dependency property changes.
            this.ViewIsOwned = viewIsOwned;
            this.ViewFrameDO = viewFrameDO;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewFrameDO">ViewFrame</param>
        /// <param name="viewIsOwned">Is ViewFrameDO owned by this instance</param>
        protected LayoutItemDO(ViewFrameDO viewFrameDO, bool viewIsOwned)
        {
            this.ViewIsOwned = viewIsOwned;
            this.ViewFrameDO = viewFrameDO;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database Id</param>
        /// <param name="version">Database version</param>
        /// <param name="serverId">Server</param>
        /// <param name="viewIsOwned">Is ViewFrameDO owned by this instance</param>
        protected LayoutItemDO(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId)
        {
            this.ViewIsOwned = viewIsOwned;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the item has been removed and requires persisting.
        /// </summary>
        /// <value><c>true</c> if this instance is removed; otherwise, <c>false</c>.</value>
        public bool IsRemoved
        {
            get { return (bool)GetValue(IsRemovedProperty); }
            set { SetValue(IsRemovedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the associated view frame
        /// </summary>
        public ViewFrameDO ViewFrameDO
        {
            get { return (ViewFrameDO)GetValue(ViewFrameDOProperty); }
            set { SetValue(ViewFrameDOProperty, value); }
        }

        /// <summary>
        /// Gets or sets the layout index
        /// </summary>
        public int LayoutIndex
        {
            get { return (int)GetValue(LayoutIndexProperty); }
            set { SetValue(LayoutIndexProperty, value); }
        }

        /// <summary>
        /// Gets or sets the parent ViewFrameDO
        /// </summary>
        public ViewFrameDO Parent { get; set; }

        /// <summary>
        /// Gets or sets the parent view id
        /// </summary>
        public int? ParentId { get; set; }

        /// <summary>
        /// Gets or sets the associated viewframe id. Is null if <see cref="ViewIsOwned"/> is false.
        /// </summary>
        public int? ViewFrameId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the associated view frame is owned by this instance
        /// </summary>
        public bool ViewIsOwned { get; set; }

        /// <summary>
        /// Null when the item has no parent; otherwise the parent decides which item is closest.
        /// </summary>
        public LayoutItemDO ClosestSibling
        {
            get
            {
                if (this.Parent == null)
                {
                    return null;
                }

                return this.Parent.ClosestSibling(this);
            }
        }

        /// <summary>
        /// True only for camera frames whose camera is null or the shared NullCamera; other frame
        /// types and a missing frame give false.
        /// </summary>
        public bool ContainsNullCamera
        {
            get
            {
                CameraViewFrameDO thisCameraViewFrameDO = this.ViewFrameDO as CameraViewFrameDO; 
                if (thisCameraViewFrameDO != null)
                {
                    if (thisCameraViewFrameDO.CameraInfo == null || thisCameraViewFrameDO.CameraInfo == Client.Common.Cameras.Data.CameraDO.NullCamera)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <inheritdoc/>
        public abstract object Clone();

        /// <summary>
        /// Provides comparison between two <see cref="LayoutItemDO"/> on the base of layout index. <br/>
        /// This method can be used as comparison delegate.
        /// </summary>
        /// <param name="x"> First item. Cannot be <c>null</c>.</param>
        /// <param name="y"> Second item. Cannot be <c>null</c>.</param>
        /// <returns>
        /// Integer which shows the relation between <paramref name="x"/> and <paramref name="y"/> item's layout index. <br/>
        /// <c>Negative</c> value if <paramref name="x"/> is before <paramref name="y"/> layout index, <br/>
        /// <c>Zero</c> if layout index of items are equal, <br/>
        /// <c>Positive</c> value if <paramref name="x"/> is after <paramref name="y"/> layout index.
        /// </returns>
        public static int CompareLayoutIndex(LayoutItemDO x, LayoutItemDO y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // Subtraction can overflow for indexes far apart, for example int.MinValue and 1,
            // which gives the wrong sign.
            return x.LayoutIndex - y.LayoutIndex;
        }

        /// <summary>
        /// Gets next view id from <paramref name="views"/> list. 
        /// </summary>
        /// <param name="views"> List of <see cref="ViewGroupItem"/> to get the next view from. Cannot be <c>null</c> </param>
        /// <returns> 
        /// Id of next view in given <paramref name="views"/> list. <br/>
        /// If next view does not exists, the id of first views in given list will be returned.
        /// </returns>
        public int GetNextViewId(IList<ViewGroupItem> views)
        {
            // If this item is not in the list, IndexOf(null) gives -1, so the result is the first
            // view's id.
            int currentIndex = views.IndexOf(views.FirstOrDefault(viewItem => viewItem.Id == this.Id));

            // Wraps around: for the last of three views (index 2), 3 is not below 3, so the first
            // id is returned.
            if (currentIndex + 1 < views.Count)
            {
                return views.ElementAt(currentIndex + 1).Id;
            }
            else
            {
                // First throws InvalidOperationException on an empty list.
                return views.First().Id;
            }
        }

        /// <summary>
        /// Gets previous view id from <paramref name="views"/> list. 
        /// </summary>
        /// <param name="views"> List of <see cref="ViewGroupItem"/> to get the previous view from. Cannot be <c>null</c> </param>
        /// <returns> 
        /// Id of previous view in given <paramref name="views"/> list. <br/> 
        /// If previous view does not exists, the id of last views in given list will be returned.
        /// </returns>
        public int GetPreviousViewId(IList<ViewGroupItem> views)
        {
            // If this item is not in the list, currentIndex is -1, which is not above 0, so the
            // last view's id is returned.
            int currentIndex = views.IndexOf(views.FirstOrDefault(viewItem => viewItem.Id == this.Id));

            if (currentIndex > 0)
            {
                return views.ElementAt(currentIndex - 1).Id;
            }
            else
            {
                // Last throws InvalidOperationException on an empty list.
                return views.Last().Id;
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// The id test runs before the visited check, so a revisited item that matches is still
        /// returned.
        /// </summary>
        internal LayoutItemDO FindById(int id, IList<LayoutItemDO> parsedItems)
        {
            if (this.Id == id)
            {
                return this;
            }

            // Stops at items already visited so that views containing each other do not recurse
            // forever.
            if (this.CheckParsedItems(ref parsedItems))
            {
                return null;
            }

            ContainerViewFrameDO containerFrame = this.ViewFrameDO as ContainerViewFrameDO;
            if (containerFrame != null)
            {
                foreach (LayoutItemDO childItem in containerFrame.LayoutItems)
                {
                    LayoutItemDO retval = childItem.FindById(id, parsedItems);
                    if (retval != null)
                    {
                        return retval;
                    }
                }
            }

            return null;
        }

        internal LayoutItemDO FindByViewFrameId(int viewFrameId, IList<LayoutItemDO> parsedItems)
        {
            // A null ViewFrameId never equals an int, so items without a frame id only pass the
            // search on to their children.
            if (this.ViewFrameId == viewFrameId)
            {
                return this;
            }

            if (this.CheckParsedItems(ref parsedItems))
            {
                return null;
            }

            ContainerViewFrameDO containerFrame = this.ViewFrameDO as ContainerViewFrameDO;
            if (containerFrame != null)
            {
                return containerFrame.LayoutItems.Select<LayoutItemDO, LayoutItemDO>(child => child.FindByViewFrameId(viewFrameId, parsedItems)).FirstOrDefault<LayoutItemDO>(retval => retval != null);
            }

            return null;
        }

        /// <summary>
        /// Finds a layout item by index
        /// </summary>
        /// <remarks>
        /// Infinite looping is prevented by keeping track of parsed items
        /// </remarks>
        /// <param name="index">Index to search for</param>
        /// <param name="parsedItems">Already parsed items. Will prevent infinite looping</param>
        /// <returns>Layout item or null if not found</returns>
        internal LayoutItemDO FindByIndex(int index, IList<LayoutItemDO> parsedItems)
        {
            // Items with no view frame can still be searched past, but they never match.
            if (this.ViewFrameDO != null && this.ViewFrameDO.ViewIndex == index)
            {
                return this;
            }

            if (parsedItems == null)
            {
                parsedItems = new List<LayoutItemDO>();
            }
            else
            {
                // Uses reference identity here, while CheckParsedItems uses Equals.
                foreach (LayoutItemDO parsedItem in parsedItems)
                {
                    if (parsedItem == this)
                    {
                        return null;
                    }
                }
            }

            parsedItems.Add(this);

            ContainerViewFrameDO containerFrame = this.ViewFrameDO as ContainerViewFrameDO;
            if (containerFrame != null)
            {
                foreach (LayoutItemDO childItem in containerFrame.LayoutItems)
                {
                    LayoutItemDO retval = childItem.FindByIndex(index, parsedItems);
                    if (retval != null)
                    {
                        return retval;
                    }
                }
            }

            return null;
        }

        #endregion Internal Methods

        #region Protected Methods

        ///<inheritdoc />
        protected override bool UpdateObject(Common.DbDo dependencyObject)
        {
            return this.UpdateObject(dependencyObject, true);
        }

        /// <summary>
        /// Updates this object
        /// </summary>
        /// <param name="dependencyObject">Object to update with</param>
        /// <param name="cloneViewFrame">True to clone the <see cref="ViewFrameDO"/></param>
        /// <returns>True if successful</returns>
        protected bool UpdateObject(Common.DbDo dependencyObject, bool cloneViewFrame)
        {
            // Throws InvalidCastException for a DbDo that is not a LayoutItemDO.
            LayoutItemDO updateObject = (LayoutItemDO)dependencyObject;
            bool retVal = false;

            try
            {
                retVal = base.UpdateObject(dependencyObject);
            }
            catch (Common.DatabaseObjectVersionInvalidException ex)
            {
                // On a version conflict nothing in this class is copied and false is returned.
                Log.Error("Version invalid." + ex);
                return retVal;
            }

            this.ViewIsOwned = updateObject.ViewIsOwned;
            this.ParentId = updateObject.ParentId;
            // Parent is shared with the source, not cloned, so a clone points to the same
            // container.
            this.Parent = updateObject.Parent;
            this.ViewFrameId = updateObject.ViewFrameId;
            this.LayoutIndex = updateObject.LayoutIndex;
            if (cloneViewFrame)
            {
                // Skips the copy when the source has a ViewFrameId but its frame is not loaded, so
                // the existing frame is kept rather than cleared.
                if (!updateObject.ViewFrameId.HasValue || (updateObject.ViewFrameId.HasValue && updateObject.ViewFrameDO != null))
                {
                    this.ViewFrameDO = updateObject.ViewFrameDO != null ? (ViewFrameDO)updateObject.ViewFrameDO.Clone() : null;
                }
            }
            else
            {
                // Without cloning, both objects share one view frame instance.
                this.ViewFrameDO = updateObject.ViewFrameDO;
            }

            return retVal;
        }

        #endregion Protected Methods

        #region Private Methods

        private static void IsRemoved_PropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LayoutItemDO layoutItemDO = (LayoutItemDO)d;

            // Changing IsRemoved marks the item as updated so that it gets persisted.
            layoutItemDO.OnUpdate();
        }

        private bool CheckParsedItems(ref IList<LayoutItemDO> parsedItems)
        {
            if (parsedItems == null)
            {
                parsedItems = new List<LayoutItemDO>();
            }
            else
            {
                // Visited items are compared with Equals, so distinct objects that are equal count
                // as already visited.
                if (parsedItems.Any(item => item.Equals(this)))
                {
                    return true;
                }
            }

            parsedItems.Add(this);
            return false;
        }

        #endregion Private Methods
    }
}

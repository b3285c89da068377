namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    using CA.Core.FeatureToggling;

    using Client.Common;
    using Client.Common.Cameras.Data;

    using WindowsClientApi.Streaming.MediaStreaming;

    /// <summary>
    /// One view's relative position in a <see cref="ContainerViewFrame"/>.
    /// </summary>
    public abstract class LayoutItem : DatabaseModel, ICloneable
    {
        /// <summary>
        /// Clone the instance.
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Initializes a new instance of the LayoutItem class.
        /// </summary>
        protected LayoutItem(ServerId serverId, ViewFrame viewFrame, bool viewIsOwned) : base(null, null, serverId)
        {
            this.ViewIsOwned = viewIsOwned;
            this.ViewFrame = viewFrame;
        }

        /// <summary>
        /// Initializes a new instance of the LayoutItem class.
        /// </summary>
        protected LayoutItem(ViewFrame viewFrame, bool viewIsOwned)
        {
            this.ViewIsOwned = viewIsOwned;
            this.ViewFrame = viewFrame;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server ID.</param>
        /// <param name="viewIsOwned">The view is owned.</param>
        protected LayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned) : base(id, version, serverId)
        {
            this.ViewIsOwned = viewIsOwned;
        }

        #region Public Properties

        /// <summary>
        /// Get or set the "IsRemoved" property.
        /// </summary>
        public bool IsRemoved
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // OnUpdated runs on every assignment, even when the value has not changed.
                OnUpdated();
            }
        }

        /// <summary>
        /// The type of the view frame. 
        /// </summary>
        public ViewFrame ViewFrame
        {
            get { return Get<ViewFrame>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The layout index.
        /// </summary>
        public int LayoutIndex
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The forced stream quality.
        /// </summary>
        public QualityLevel ForcedQuality
        {
            get { return Get<QualityLevel>(); }
            set { Set(value); }
        }

        #endregion

        #region Public properties not using Get/Set pattern

        /// <summary>
        /// The parent.
        /// </summary>
        public ViewFrame Parent { get; set; }

        /// <summary>
        /// The parent Id.
        /// </summary>
        public int? ParentId { get; set; }

        /// <summary>
        /// The view frame Id.
        /// </summary>
        public int? ViewFrameId { get; set; }
        /// <summary>
        /// This is a plain property, so it raises no change notification, unlike the Get and Set
        /// properties above.
        /// </summary>
        public bool ViewIsOwned { get; set; }

        #endregion
        
        #region property LayoutItem ClosestSibling
        public LayoutItem ClosestSibling
        {
            get
            {
                // Returns null for an item that has no Parent.
                return this.Parent?.ClosestSibling(this);
            }
        }
        #endregion

        #region Property ContainsNullCamera
        /// <summary>
        /// Indicates if this layout item contains a null camera.
        /// </summary>
        public bool ContainsNullCamera
        {
            get
            {
                var cameraViewFrame = this.ViewFrame as CameraViewFrame;
                if (cameraViewFrame == null)
                {
                    return false;
                }
                // Both a null camera and the shared NullCamera sentinel count as empty.
                return cameraViewFrame.Camera == null || cameraViewFrame.Camera == CameraModel.NullCamera;
            }
        }
        #endregion

        /// <summary>
        /// Compares a <see cref="LayoutItem"/> object against another by its <see cref="LayoutIndex"/> property.
        /// </summary>
        /// <param name="x">The first <see cref="LayoutItem"/> object to compare.</param>
        /// <param name="y">The second <see cref="LayoutItem"/> object to compare.</param>
        /// <exception cref="System.ArgumentNullException">if the x parameter is null.</exception>
        /// <exception cref="System.ArgumentNullException">if the y parameter is null.</exception>
        public static int CompareLayoutIndex(LayoutItem x, LayoutItem y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // Subtraction can overflow for extreme LayoutIndex values, but normal grid indices are
            // small.
            return x.LayoutIndex - y.LayoutIndex;
        }

        #region Public methods
        
        /// <summary>
        /// Gets next view id.
        /// </summary>
        /// <param name="views">The views.</param>
        public int GetNextViewId(IList<ViewGroupItem> views)
        {
            // If this item's Id is not in the list, IndexOf returns -1, so the result is the first
            // view. Both methods throw on an empty list.
            var index = views.IndexOf(views.FirstOrDefault(viewItem => viewItem.Id == this.Id));
            if (index + 1 < views.Count)
            {
                return views.ElementAt(index + 1).Id;
            }

            // Wraps around from the last view to the first.
            return views.First().Id;
        }

        /// <summary>
        /// Gets previous view id.
        /// </summary>
        /// <param name="views">The views.</param>
        public int GetPreviousViewId(IList<ViewGroupItem> views)
        {
            var index = views.IndexOf(views.FirstOrDefault(viewItem => viewItem.Id == this.Id));
            if (index > 0)
            {
                return views.ElementAt(index - 1).Id;
            }

            // Wraps around from the first view to the last.
            return views.Last().Id;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Finds a LayoutItem by its unique Id.
        /// </summary>
        /// <param name="id">The unique Id.</param>
        /// <param name="parsedItems">
        /// An optional list of already checked LayoutItems (this is used to stop a recursive loop from spiraling out of control).
        /// </param>
        /// <returns>If found, the LayoutItem. Otherwise, null</returns>
        internal LayoutItem FindById(int id, IList<LayoutItem> parsedItems)
        {
            // The item itself is checked before the cycle guard, so an item reached twice can
            // still match.
            if (this.Id == id)
            {
                return this;
            }

            // This list is shared across the whole recursion, so each item is expanded at most
            // once even when the graph has cycles.
            if (CheckParsedItems(ref parsedItems))
            {
                return null;
            }

            var viewFrame = this.ViewFrame as ContainerViewFrame;
            if (viewFrame != null)
            {
                foreach (var item in viewFrame.LayoutItems)
                {
                    var retVal = item.FindById(id, parsedItems);

                    if (retVal != null)
                    {
                        return retVal;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Finds a LayoutItem by its ViewFrame Id.
        /// </summary>
        /// <param name="viewFrameId">The ViewFrame Id.</param>
        /// <param name="parsedItems">
        /// An optional list of already checked LayoutItems (this is used to stop a recursive loop from spiraling out of control).
        /// </param>
        /// <returns>If found, the LayoutItem. Otherwise, null.</returns>
        internal LayoutItem FindByViewFrameId(int viewFrameId, IList<LayoutItem> parsedItems)
        {
            // A null ViewFrameId never equals an int, so unsaved frames are never matched.
            if (this.ViewFrameId == viewFrameId)
            {
                return this;
            }

            if (CheckParsedItems(ref parsedItems))
            {
                return null;
            }

            var viewFrame = this.ViewFrame as ContainerViewFrame;
            if (viewFrame != null)
            {
                // Returns as soon as the first child subtree matches, through the lazy
                // FirstOrDefault.
                return viewFrame.LayoutItems
                    .Select(child => child.FindByViewFrameId(viewFrameId, parsedItems))
                    .FirstOrDefault(retval => retval != null);
            }

            return null;
        }

        /// <summary>
        /// Finds a LayoutItem by its Index.
        /// </summary>
        /// <param name="index">The Index.</param>
        /// <param name="parsedItems">
        /// An optional list of already checked LayoutItems (this is used to stop a recursive loop from spiraling out of control).
        /// </param>
        /// <returns>If found, the LayoutItem. Otherwise, null.</returns>
        internal LayoutItem FindByIndex(int index, IList<LayoutItem> parsedItems)
        {
            // Items without a ViewFrame cannot match, but they are still added to the visited
            // list.
            if (this.ViewFrame != null && this.ViewFrame.ViewIndex == index)
            {
                return this;
            }

            if (parsedItems == null)
            {
                parsedItems = new List<LayoutItem>();
            }
            else
            {
                foreach (var item in parsedItems)
                {
                    // Uses reference equality, while CheckParsedItems uses Equals, so the two
                    // guards can treat equal copies differently.
                    if (item == this)
                    {
                        return null;
                    }
                }
            }

            parsedItems.Add(this);

            var viewFrame = this.ViewFrame as ContainerViewFrame;
            if (viewFrame != null)
            {
                foreach (var item in viewFrame.LayoutItems)
                {
                    var retValue = item.FindByIndex(index, parsedItems);

                    if (retValue != null)
                    {
                        return retValue;
                    }
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="model">The model.</param>
        protected override bool UpdateObject(DatabaseModel model, object parameter) => UpdateObject(model);

        protected virtual bool UpdateObject(DatabaseModel model)
        {
            // The default update clones the incoming ViewFrame so that the two models never share
            // a frame instance.
            return this.UpdateObject(model, true);
        }

        /// <summary>
        /// Updates the object with the new model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="cloneViewFrame">
        /// if set to <c>true</c> the ViewFrame is cloned.
        /// If not set to true, the ViewFrame will reference the view frame from the new model.
        /// </param>
        /// <returns>
        /// True if the DatabaseModel was changed.
        /// </returns>
        protected bool UpdateObject(DatabaseModel model, bool cloneViewFrame)
        {
            var newLayoutItem = (LayoutItem)model;
            bool retVal = false;

            try
            {
                retVal = base.UpdateObject(model, null);
            }
            catch (DatabaseObjectVersionInvalidException e)
            {
                // A version conflict is logged and stops the update with nothing copied. Callers
                // see false and are not told the update was skipped.
                Log.Error("Version invalid." + e);
                return retVal;
            }

            this.ViewIsOwned = newLayoutItem.ViewIsOwned;
            this.ParentId = newLayoutItem.ParentId;
            this.Parent = newLayoutItem.Parent;
            this.ViewFrameId = newLayoutItem.ViewFrameId;
            this.LayoutIndex = newLayoutItem.LayoutIndex;
            this.ForcedQuality = newLayoutItem.ForcedQuality;

            // Under this toggle the existing frame is updated in place, to keep references to it
            // stable, and the clone flag is ignored.
            if (DevelopmentFeatures.NewClientStructure)
            {
                if (newLayoutItem.ViewFrame == null)
                {
                    this.ViewFrame = null;
                }
                else if (this.ViewFrame != null)
                {
                    this.ViewFrame.Update(newLayoutItem.ViewFrame, true);
                }
                else
                {
                    this.ViewFrame = newLayoutItem.ViewFrame;
                }
            }
            else if (cloneViewFrame)
            {
                // When ViewFrameId is set but the frame is not loaded, the current frame is kept,
                // so a partly loaded model does not blank out the cell.
                if (!newLayoutItem.ViewFrameId.HasValue || newLayoutItem.ViewFrame != null)
                {
                    if (newLayoutItem.ViewFrame != null)
                    {
                        this.ViewFrame = (ViewFrame)newLayoutItem.ViewFrame.Clone();
                    }
                    else
                    {
                        this.ViewFrame = null;
                    }
                }
            }
            else
            {
                // Here the frame is shared with the source model, so later changes show up in
                // both.
                this.ViewFrame = newLayoutItem.ViewFrame;
            }

            return retVal;
        }

        /// <summary>
        /// Checks an existing list of parsed LayoutItems for this instance and acts accordingly.
        /// </summary>
        /// <param name="parsedItems">The list of already parsed items.</param>
        /// <returns>
        /// True if this instance is already found among presumably previously found parsed LayoutItems.
        /// Otherwise, this instance is added to the list.
        /// </returns>
        private bool CheckParsedItems(ref IList<LayoutItem> parsedItems)
        {
            if (parsedItems == null)
            {
                // The new list is passed back through ref so that the caller's recursion shares
                // it.
                parsedItems = new List<LayoutItem>();
            }
            else if (parsedItems.Any(item => item.Equals(this)))
            {
                return true;
            }

            parsedItems.Add(this);
            return false;
        }
    }
}

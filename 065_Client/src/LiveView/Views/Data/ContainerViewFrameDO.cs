namespace Client.LiveView.Views.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Common;

    /// <summary>
    /// The container view frame do.
    /// </summary>
    public abstract class ContainerViewFrameDO : ViewFrameDO
    {
        /// <summary>
        /// The layout items property.
        /// </summary>
        public static readonly DependencyProperty LayoutItemsProperty = DependencyProperty.Register(
            "LayoutItems",
            typeof(LayoutItemDOCollection),
            typeof(ContainerViewFrameDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerViewFrameDO"/> class.
        /// </summary>
        protected ContainerViewFrameDO()
        {
            this.Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        protected ContainerViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            this.Init();
        }

        /// <summary>
        /// Gets the first layout item.
        /// </summary>
        public LayoutItemDO FirstLayoutItem => this.LayoutItems.FirstOrDefault();

        /// <summary>
        /// Gets the last layout item.
        /// </summary>
        public LayoutItemDO LastLayoutItem => this.LayoutItems.LastOrDefault();

        /// <summary>
        /// Gets or sets the layout items.
        /// </summary>
        public LayoutItemDOCollection LayoutItems
        {
            get => (LayoutItemDOCollection)this.GetValue(LayoutItemsProperty);

            private set => this.SetValue(LayoutItemsProperty, value);
        }

        /// <summary>
        /// The closest sibling.
        /// </summary>
        /// <param name="layoutItem">
        /// The layout item.
        /// </param>
        /// <returns>
        /// The <see cref="LayoutItemDO"/>.
        /// </returns>
        public override LayoutItemDO ClosestSibling(LayoutItemDO layoutItem)
        {
            // An item not found in this container has no sibling.
            var index = this.LayoutItems.IndexOf(layoutItem);

            if (index == -1)
            {
                return null;
            }

            // A lone item has no sibling.
            if (this.LayoutItems.Count == 1)
            {
                return null;
            }

            // The last item falls back to the item before it; every other item gives the item
            // after it.
            if (index == this.LayoutItems.Count - 1)
            {
                return this.LayoutItems[index - 1];
            }

            return this.LayoutItems[index + 1];
        }

        /// <summary>
        /// The next layout item.
        /// </summary>
        /// <param name="currentLayoutItem">
        /// The current layout item.
        /// </param>
        /// <returns>
        /// The <see cref="LayoutItemDO"/>.
        /// </returns>
        public LayoutItemDO NextLayoutItem(LayoutItemDO currentLayoutItem)
        {
            // An item not found gives index -1, so the next item is index 0, the first item.
            var index = this.LayoutItems.IndexOf(currentLayoutItem);

            var nextIndex = index + 1;

            if (nextIndex < this.LayoutItems.Count)
            {
                return this.LayoutItems.ElementAt(nextIndex);
            }

            // Moving past the last item wraps to the first; an empty list gives null.
            return this.FirstLayoutItem;
        }

        /// <summary>
        /// The previous layout item.
        /// </summary>
        /// <param name="currentLayoutItem">
        /// The current layout item.
        /// </param>
        /// <returns>
        /// The <see cref="LayoutItemDO"/>.
        /// </returns>
        public LayoutItemDO PreviousLayoutItem(LayoutItemDO currentLayoutItem)
        {
            var index = this.LayoutItems.IndexOf(currentLayoutItem);

            // An item not found gives -2 here, so it wraps to the last item.
            var prevIndex = index - 1;

            if (prevIndex >= 0)
            {
                return this.LayoutItems.ElementAt(prevIndex);
            }

            return this.LastLayoutItem;
        }

        /// <summary>
        /// The connect.
        /// </summary>
        /// <param name="viewFrameDOList">
        /// The view frame do list.
        /// </param>
        internal override void Connect(ViewFrameDOList viewFrameDOList)
        {
            // Each item is pointed back at this container, and its target frame is resolved by id
            // from the list.
            foreach (LayoutItemDO layoutItem in this.LayoutItems)
            {
                layoutItem.Parent = this;
                layoutItem.ParentId = this.Id;

                if (layoutItem.ViewFrameId.HasValue && viewFrameDOList.ContainsKey(layoutItem.ViewFrameId.Value))
                {
                    layoutItem.ViewFrameDO = viewFrameDOList[layoutItem.ViewFrameId.Value];
                    var folderViewFrame = layoutItem.ViewFrameDO as FolderViewFrameDO;

                    if (folderViewFrame == null)
                    {
                        // Only folder frames are connected further, so nested folders get their
                        // items resolved too.
                        continue;
                    }

                    folderViewFrame.Connect(viewFrameDOList);
                }
                else
                {
                    // An item whose frame is not in the list is cleared, so no link to a missing
                    // frame is left.
                    layoutItem.ViewFrameDO = null;
                    layoutItem.ViewFrameId = null;
                }
            }
        }

        /// <summary>
        /// The get unique view frame name.
        /// </summary>
        /// <param name="proposedName">
        /// The proposed name.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        internal string GetUniqueViewFrameName(string proposedName)
        {
            // Names are taken from every item's frame, so each item needs a frame set before this
            // is called.
            var viewFrameNames = from item in this.LayoutItems select item.ViewFrameDO.Name;
            return viewFrameNames.GetUniqueNameWithoutParenthesis(proposedName);
        }

        /// <summary>
        /// The update object.
        /// </summary>
        /// <param name="dependencyObject">
        /// The dependency object.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // The layout items are always merged, even when the base update reports nothing
            // changed.
            var newContainerViewFrame = dependencyObject as ContainerViewFrameDO;
            var viewFrameUpdated = base.UpdateObject(dependencyObject);
            var layoutItemsUpdated = this.UpdateLayoutItems(newContainerViewFrame.LayoutItems);

            if (viewFrameUpdated || layoutItemsUpdated)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The init.
        /// </summary>
        private void Init()
        {
            this.LayoutItems = new LayoutItemDOCollection();
        }

        /// <summary>
        /// The update layout items.
        /// </summary>
        /// <param name="newLayoutItems">
        /// The new layout items.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool UpdateLayoutItems(System.Collections.ObjectModel.ObservableCollection<LayoutItemDO> newLayoutItems)
        {
            var updated = false;

            // Tracks all layout items so that unused ones can be removed after updating.
            var layoutItems = new List<LayoutItemDO>(this.LayoutItems);

            foreach (var newLayoutItem in newLayoutItems)
            {
                // Items with no id are never matched to an existing item, so they are always added
                // as copies.
                var layoutItem = newLayoutItem.Id.HasValue ? this.LayoutItems.GetById(newLayoutItem.Id.Value) : null;

                if (layoutItem == null)
                {
                    // New items are added as copies, so this container never shares item objects
                    // with the source.
                    var newItem = (LayoutItemDO)newLayoutItem.Clone();
                    this.LayoutItems.Add(newItem);
                    updated = true;
                }
                else if (layoutItem.GetType() != newLayoutItem.GetType())
                {
                    Log.Warn("Updating layout item of different type but same id!!!");
                    // This replaces the old item at its own list position; it stays on the removal
                    // list, so the loop below marks it removed.
                    this.LayoutItems[this.LayoutItems.IndexOf(layoutItem)] = newLayoutItem;
                }
                else
                {
                    if (layoutItem.Update(newLayoutItem))
                    {
                        updated = true;
                    }

                    // Matched items are crossed off, so only items missing from the new list are
                    // left to be removed.
                    layoutItems.Remove(layoutItem);
                }
            }

            foreach (var layoutItemToRemove in layoutItems)
            {
                this.LayoutItems.Remove(layoutItemToRemove);
                // Removed items are marked, so anything still holding them can tell they are gone.
                layoutItemToRemove.IsRemoved = true;
                updated = true;
            }

            // Sorting comes after all adds and removes, so the order rests on the final set of
            // items.
            this.LayoutItems.Sort();

            // The folder view is refreshed once, after sorting, so it shows the final order.
            this.FolderItemsCollectionView.Refresh();

            return updated;
        }
    }
}

/*
 * Keeps a live view folder whose layout items each wrap a view frame, and walks the tree that
 * forms when a child's view frame is itself a folder or another container. Init builds a
 * collection view over LayoutItems sorted by LayoutIndex. It also hooks CollectionChanged so each
 * newly added item gets this folder as Parent. GetAllViewGroupItems flattens the descendants
 * depth-first into ViewGroupItem entries, and GetPublicViewGroupItems filters that list. The Find
 * methods hand the search to each child's own recursive lookup and return the first hit in child
 * order.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;

#endregion

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a folder in live view
    /// </summary>
    public class FolderViewFrameDO : ContainerViewFrameDO
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public FolderViewFrameDO()
        {
            // Both constructors run Init, so the sorted view and the Parent hookup exist whichever
            // way the folder is built.
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Database id</param>
        /// <param name="version">Database version</param>
        /// <param name="serverId">ServerId where view is located</param>
        protected FolderViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            Init();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Gets all <see cref="ViewGroupItem"/> descendants, excluding views only visible because of private views.
        /// </summary>
        /// <returns> List of <see cref="ViewGroupItem"/> </returns>
        public IList<ViewGroupItem> GetPublicViewGroupItems()
        {
            // Filters the flattened list from GetAllViewGroupItems, so items in nested folders
            // are considered too.
            List<ViewGroupItem> viewGroups = new List<ViewGroupItem>(this.GetAllViewGroupItems());
            return viewGroups.FindAll(item => item.IsPrivate == false);
        }

        /// <summary>
        /// Gets all <see cref="ViewGroupItem"/> descendants.
        /// </summary>
        /// <returns> List of <see cref="ViewGroupItem"/> </returns>
        public IList<ViewGroupItem> GetAllViewGroupItems()
        {
            // Items come out in pre-order, so a parent precedes its children. For example,
            // children B (a folder holding C) and D yield B, C, D.
            IList<ViewGroupItem> retval = new List<ViewGroupItem>();

            // AddViews descends into nested folders, but not into grids.
            AddViews(this.LayoutItems, retval);

            return retval;
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // The parameterless constructor is used so the clone gets its own sorted view and
            // handler. Id and Version are copied explicitly, and UpdateObject then pulls the
            // remaining state from this folder through the base implementation.
            FolderViewFrameDO retval = new FolderViewFrameDO();

            retval.Id = this.Id;
            retval.Version = this.Version;
            retval.UpdateObject(this);

            return retval;
        }

        #endregion Public Methods

        #region Internal Methods

        internal LayoutItemDO FindLayoutItemById(int id)
        {
            // Each child starts its search with a null parsed list, so every subtree keeps its own
            // record of visited items. The first match in LayoutItems order wins, and an empty
            // folder or a miss returns null.
            foreach (LayoutItemDO childItem in this.LayoutItems)
            {
                LayoutItemDO retval = childItem.FindById(id, null);
                if (retval != null)
                {
                    return retval;
                }
            }

            return null;
        }

        internal LayoutItemDO FindLayoutItemByIndex(int index)
        {
            foreach (LayoutItemDO childItem in this.LayoutItems)
            {
                // The match is on the child's ViewFrameDO.ViewIndex, not on LayoutIndex or on the
                // position in LayoutItems.
                LayoutItemDO retval = childItem.FindByIndex(index, null);
                if (retval != null)
                {
                    return retval;
                }
            }

            return null;
        }

        internal LayoutItemDO FindLayoutItemByViewFrameId(int viewFrameId)
        {
            // Select is lazy, so FirstOrDefault stops calling FindByViewFrameId at the first child
            // that yields a match.
            return this.LayoutItems.Select<LayoutItemDO, LayoutItemDO>(child => child.FindByViewFrameId(viewFrameId, null)).FirstOrDefault<LayoutItemDO>(retval => retval != null);
        }

        internal bool Contains(ViewFrameDO searchedItem)
        {
            // Matching is done on view frames with Equals, and recursion goes only into child
            // folders, whereas the Find methods descend into any ContainerViewFrameDO.
            foreach (LayoutItemDO childItem in this.LayoutItems)
            {
                ViewFrameDO viewFrame = childItem.ViewFrameDO;
                if (viewFrame.Equals(searchedItem))
                {
                    return true;
                }

                FolderViewFrameDO viewFolder = viewFrame as FolderViewFrameDO;
                if (viewFolder != null && viewFolder.Contains(searchedItem))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Internal Methods

        #region Protected Methods

        ///<inheritdoc />
        protected override bool UpdateObject(Common.DbDo dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }

            // An argument that is not a FolderViewFrameDO makes this cast throw
            // InvalidCastException.
            FolderViewFrameDO castedObj = (FolderViewFrameDO)dependencyObject;
            return base.UpdateObject(castedObj);
        }

        #endregion Protected Methods

        #region Private Methods

        private void Init()
        {
            // Sorting on LayoutIndex ascending lets bound views show items in layout order,
            // whatever their position in LayoutItems.
            this.FolderItemsCollectionView = new System.Windows.Data.ListCollectionView(this.LayoutItems);
            this.FolderItemsCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("LayoutIndex", System.ComponentModel.ListSortDirection.Ascending));

            this.LayoutItems.CollectionChanged += this.LayoutItems_CollectionChanged;
        }

        private static void AddViews(LayoutItemDOCollection layoutItems, IList<ViewGroupItem> viewItems)
        {
            foreach (LayoutItemDO childItem in layoutItems)
            {
                // Every child needs a non-null Id here, because Value on an empty nullable throws
                // InvalidOperationException.
                viewItems.Add(new ViewGroupItem() { Id = childItem.Id.Value, Name = childItem.ViewFrameDO.Name, IsPrivate = childItem.ViewFrameDO.IsPrivate });

                FolderViewFrameDO childFolder = childItem.ViewFrameDO as FolderViewFrameDO;
                if (childFolder != null)
                {
                    AddViews(childFolder.LayoutItems, viewItems);
                }
            }
        }

        private void LayoutItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Only Add actions set Parent, so Remove, Replace and Reset leave it untouched.
                // Every added item must be a ViewGroupLayoutItemDO, since the foreach casts to
                // that type.
                foreach (ViewGroupLayoutItemDO item in e.NewItems)
                {
                    item.Parent = this;
                }
            }
        }

        #endregion Private Methods
    }
}

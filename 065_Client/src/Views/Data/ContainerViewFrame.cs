/*
 * Keeps a tree of view frames through LayoutItems, where any child may itself be a container, and
 * walks that tree for queries, icon and web page refreshes, registration, cloning and server
 * updates. Most walks pass a shared visited or traversed list, so a view frame reached twice or
 * through a cycle is handled once. The camera and non-camera collectors instead pass one list down
 * and return it, and they descend only into grid or group children. UpdateObject merges a server
 * copy into the current items by Id, reuses cached view frames for new children, flags dropped
 * items as removed, and sorts by layout index before refilling the collection.
 */
namespace Client.Views.Data
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;
    using Client.Common.Cache.ComponentWebPages.Data;
    using Client.Themes.Svg;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Each LayoutItem refers to one child ViewFrame, which may be null and may itself be a
    /// container.
    /// </summary>
    public abstract class ContainerViewFrame : ViewFrame
    {
        /// <summary>
        /// UpdateLayoutItems clears and refills this same instance rather than replacing it, so
        /// references to the collection stay valid across updates.
        /// </summary>
        public virtual LayoutItemsCollection LayoutItems { get; } = new LayoutItemsCollection();

        protected ContainerViewFrame()
            : base()
        {
        }
        
        protected ContainerViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// True when any child reports cameras, which a child container answers from its own
        /// children; items with a null view frame count as false.
        /// </summary>
        public override bool IsContainingCameras => LayoutItems.Any(l => l.ViewFrame?.IsContainingCameras ?? false);

        /// <summary>
        /// Gets the <see cref="LayoutItems"/> that are not CameraViewFrame or GroupViewFrame of a container and all its children container recursively.
        /// </summary>
        public LayoutItemsCollection AccessibleNonCameraAndGroupViewFrameLayoutItems
        {
            get
            {
                // The walk keeps items whose view frame is null, so they are dropped here; group
                // items never appear themselves, only their flattened contents.
                List<LayoutItem> list = GetAllNonCameraAndGroupLayoutItems(new List<LayoutItem>()).Where(item => item.ViewFrame != null).ToList();
                LayoutItemsCollection collection = new LayoutItemsCollection();
                collection.AddRange(list);

                return collection;
            }
        }

        /// <summary>
        /// The accessible camera items of this container and of the grids in it, recursively (the
        /// streams a decoder has to show).
        /// </summary>
        public LayoutItemsCollection AccessibleGridCameraViewFrameLayoutItems
        {
            get
            {
                var collection = new LayoutItemsCollection();
                // The walk collects only CameraViewFrame items, so item.ViewFrame is non-null when
                // the access filter reads it; nested grids are entered, other container kinds are
                // not.
                collection.AddRange(GetAllGridCameraLayoutItems(new List<LayoutItem>()).Where(item => item.ViewFrame.HasAccess).ToList());
                return collection;
            }
        }

        /// <summary>
        /// The accessible camera items of this container and of the grids of its child containers.
        /// </summary>
        public LayoutItemsCollection AccessibleCameraViewFrameLayoutItems
        {
            get
            {
                IList<LayoutItem> list = new List<LayoutItem>();
                foreach (var item in LayoutItems)
                {
                    if (item.ViewFrame is CameraViewFrame)
                    {
                        list.Add(item);
                    }

                    // Any child container, not only a grid, contributes its own cameras plus those
                    // of the grids nested in it.
                    if (item.ViewFrame is ContainerViewFrame container)
                    {
                        list = container.GetAllGridCameraLayoutItems(list);
                    }
                }

                var collection = new LayoutItemsCollection();
                collection.AddRange(list.Where(item => item.ViewFrame.HasAccess).ToList());
                return collection;
            }
        }

        /// <summary>
        /// Camera items, and the camera items of grids recursively; appends to and returns the list.
        /// </summary>
        public IList<LayoutItem> GetAllGridCameraLayoutItems(IList<LayoutItem> list)
        {
            // Appends depth-first, so a nested grid's cameras appear where the grid sits among its
            // siblings; the same list instance is passed down and returned.
            foreach (var item in LayoutItems)
            {
                if (item.ViewFrame is CameraViewFrame)
                {
                    list.Add(item);
                }

                if (item.ViewFrame is GridViewFrame)
                {
                    list = ((ContainerViewFrame)item.ViewFrame).GetAllGridCameraLayoutItems(list);
                }
            }

            return list;
        }

        public override void RefreshIcon(IList<ViewFrame> visitedViewFrames)
        {
            // The shared visited list stops a view frame reached through several parents, or
            // through a cycle, from being notified twice or recursing forever.
            if (visitedViewFrames.Contains(this))
            {
                return;
            }

            visitedViewFrames.Add(this);

            // Raising the change for IconTemplateKey makes listeners read the icon key again;
            // subclasses compute it, e.g. FolderViewFrame returns a fixed folder icon key.
            OnPropertyChanged(nameof(IconTemplateKey));

            foreach (var viewFrame in LayoutItems)
            {
                viewFrame?.ViewFrame?.RefreshIcon(visitedViewFrames);
            }
        }

        public void RefreshProxyWebpageViewFrame(IReadOnlyList<ComponentWebPageModel> webPages, IList<ViewFrame> visitedViewFrames)
        {
            // Same visited-list guard as RefreshIcon; nested containers share the list, so each is
            // entered once.
            if (visitedViewFrames.Contains(this))
            {
                return;
            }

            visitedViewFrames.Add(this);

            foreach (var viewFrame in LayoutItems)
            {
                switch (viewFrame?.ViewFrame)
                {
                    case ContainerViewFrame containerViewFrame:
                        containerViewFrame.RefreshProxyWebpageViewFrame(webPages, visitedViewFrames);
                        break;
                    // Only webpage frames flagged as component web views take their data from
                    // webPages; other children are left as they are.
                    case WebpageViewFrame webpageViewFrame when webpageViewFrame.IsComponentWebView:
                        UpdateProxyWebpageViewFrame(webPages, webpageViewFrame);
                        break;
                }
            }
        }
        
        public virtual IEnumerable<T> FindViews<T>(Func<T, bool> filter = null)
            where T : ViewFrame
        {
            var result = new List<T>();
            var traversed = new List<ViewFrame>();

            // A null filter becomes accept-all, so FindViews<T>() returns every reachable T,
            // including this container when it is a T.
            Func<T, bool> currentFilter = filter ?? (f => true);

            FillWithViewFrames(currentFilter, result, traversed);

            return result;
        }

        private static bool IsComponentWebView(ViewFrame viewFrame) => viewFrame is WebpageViewFrame { IsComponentWebView: true };

        public IList<LayoutItem> GetAllNonCameraAndGroupLayoutItems(IList<LayoutItem> list)
        {
            foreach (var item in LayoutItems)
            {
                var viewFrame = item.ViewFrame;

                // Cameras and component web views are skipped entirely; a null view frame passes
                // all three tests and is added here, which
                // AccessibleNonCameraAndGroupViewFrameLayoutItems then removes.
                if (viewFrame is CameraViewFrame || IsComponentWebView(viewFrame))
                {
                    continue;
                }

                // A group contributes its children, flattened recursively, but not its own item;
                // other containers such as grids are added as one item and not entered.
                if (viewFrame is GroupViewFrame)
                {
                    list = ((ContainerViewFrame)item.ViewFrame).GetAllNonCameraAndGroupLayoutItems(list);
                    continue;
                }

                list.Add(item);
            }

            return list;
        }

        public override bool CheckForCircularReferences(ViewFrame toFind)
        {
            if (toFind == null)
            {
                return false;
            }

            // True when toFind is this container by IsSameViewFrame, or when any child reports it
            // at its own level or below; null children count as false.
            return IsSameViewFrame(toFind) || LayoutItems.Any(item => item.ViewFrame?.CheckForCircularReferences(toFind) ?? false);
        }

        public override void Register()
        {
            // The container registers before its children, and each child is registered only when
            // it is not yet registered, so a child under two parents is not registered twice.
            base.Register();

            foreach (LayoutItem item in LayoutItems)
            {
                if (item != null && item.ViewFrame?.IsRegistered == false)
                {
                    item.ViewFrame?.Register();
                }
            }
        }

        public override void UnRegister()
        {
            // Mirrors Register: the container first, then only children that are still registered.
            base.UnRegister();

            foreach (LayoutItem item in LayoutItems)
            {
                if (item != null && item.ViewFrame?.IsRegistered == true)
                {
                    item.ViewFrame?.UnRegister();
                }
            }
        }

        public override void UpdateFinished()
        {
            // In very cornercase, updates are not finished for old ViewFrames, but involved again in a new update.
            // We are updating all ViewFrames in a Layout and dealing with an deadlock. One update is not working because he is waiting for the other.
            // For this reason we have a condition here. Inspiration from UpdateFinished problems of the Layout view.
            if (!IsUpdated)
            {
                return;
            }

            base.UpdateFinished();

            // Children are finished only after this container passed the IsUpdated check and
            // finished itself.
            foreach (LayoutItem item in LayoutItems)
            {
                item.UpdateFinished();
            }
        }

        public override void DeepCopy(ViewFrame clone)
        {
            ContainerViewFrame cvcClone = (ContainerViewFrame)clone;

            // Each item is cloned and re-parented to the clone, with ParentId taken from the
            // clone's Id; null items are skipped, so the clone can hold fewer items than the
            // source.
            foreach (LayoutItem item in LayoutItems)
            {
                LayoutItem itemClone = (LayoutItem)item?.Clone();
                if (itemClone != null)
                {
                    itemClone.Parent = cvcClone;
                    itemClone.ParentId = cvcClone.Id;
                    cvcClone.LayoutItems.Add(itemClone);
                }
            }
        }

        internal string GetUniqueViewFrameName(string proposedName)
        {
            // Only non-blank child names are passed along with the proposed name; null view frames
            // and blank names are ignored.
            return LayoutItems.Select(item => item.ViewFrame?.Name).Where(name => !string.IsNullOrWhiteSpace(name)).GetUniqueNameWithoutParenthesis(proposedName);
        }

        /// <summary>
        /// Fill list with all ViewFrames that the ViewFrame contains or references.
        /// </summary>
        /// <param name="viewFrames">Container that recieves all found ViewFrames</param>
        /// <param name="filter">optional Filter to remove some ViewFrame.</param>
        protected internal override void FillWithAllViewFrames(IList<ViewFrame> viewFrames, Func<LayoutItem, bool> filter = null)
        {
            // Adding this before visiting children makes a cycle stop at the second visit; the
            // filter decides per LayoutItem which children are followed and is passed down
            // unchanged.
            if (viewFrames.Contains(this))
            {
                return;
            }

            viewFrames.Add(this);
            foreach (var item in LayoutItems.Where(l => filter == null || filter(l)))
            {
                item.ViewFrame?.FillWithAllViewFrames(viewFrames, filter);
            }
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            ContainerViewFrame containerViewFrame = (ContainerViewFrame)model;

            // Both results are stored in locals before being combined, so layout items are merged
            // even when the base update already reports a change. A parameter that is not an
            // IReadOnlyList<ViewFrame> becomes null, which turns off view frame reuse.
            bool viewFrameUpdated = base.UpdateObject(model, parameter);
            bool result = UpdateLayoutItems(containerViewFrame.LayoutItems, parameter as IReadOnlyList<ViewFrame>);

            return viewFrameUpdated || result;
        }

        private bool UpdateLayoutItems(IEnumerable<LayoutItem> newLayoutItems, IReadOnlyList<ViewFrame> viewFrames)
        {
            var result = false;

            // Works on a copy so the live collection changes once, at the end; itemsToRemove
            // starts with every current item and loses each one matched by Id.
            var layoutItems = new List<LayoutItem>(LayoutItems.ToList());
            var itemsToRemove = new List<LayoutItem>(layoutItems);

            foreach (LayoutItem layoutItem in newLayoutItems)
            {
                LayoutItem cachedLayoutItem = FindLayoutItemById(layoutItems, layoutItem.Id);

                // No current item has this Id, which is the case for every incoming item with a
                // null Id: the item is added as new, pointing at a cached view frame when one
                // exists.
                if (cachedLayoutItem == null)
                {
                    ReuseCachedViewFrame(layoutItem, viewFrames);
                    layoutItems.Add(layoutItem);
                    result = true;
                    continue;
                }

                // Same Id but a different runtime type: the incoming item takes the old one's
                // position, and the old one stays in itemsToRemove, so the loop below flags it
                // IsRemoved and sets result.
                if (cachedLayoutItem.GetType() != layoutItem.GetType())
                {
                    Telvonex.Core.Logging.Log.Warn("Updating layout item of different type but same id!!!");
                    layoutItems[layoutItems.IndexOf(cachedLayoutItem)] = layoutItem;
                    continue;
                }

                // A match is updated in place, keeping the existing instance, and is taken out of
                // the removal set.
                result |= cachedLayoutItem.Update(layoutItem, viewFrames, true);
                itemsToRemove.Remove(cachedLayoutItem);
            }

            // Items the server copy no longer names leave the list and are flagged IsRemoved; e.g.
            // 3 current items and an update naming 2 of them flags the third.
            foreach (LayoutItem layoutItemToRemove in itemsToRemove)
            {
                layoutItems.Remove(layoutItemToRemove);
                layoutItemToRemove.IsRemoved = true;
                result = true;
            }

            // The final order follows CompareLayoutIndex rather than the order of items in the
            // update.
            layoutItems.Sort(LayoutItem.CompareLayoutIndex);

            LayoutItems.Clear();
            LayoutItems.AddRange(layoutItems);

            return result;
        }

        private static LayoutItem FindLayoutItemById(IEnumerable<LayoutItem> layoutItems, int? id)
        {
            // A null Id never matches, so items not yet stored are always treated as new.
            if (id == null)
            {
                return null;
            }

            return layoutItems.FirstOrDefault(item => item.Id == id);
        }

        private static void ReuseCachedViewFrame(LayoutItem newLayoutItem, IReadOnlyList<ViewFrame> viewFrames)
        {
            var newViewFrame = newLayoutItem.ViewFrame;
            if (newViewFrame == null || viewFrames == null)
            {
                return;
            }

            // A cached frame must match on server, Id and exact runtime type; it is updated with
            // the incoming data and then replaces the incoming frame, so the item points at the
            // cached instance.
            ViewFrame cachedViewFrame = viewFrames.FirstOrDefault(v => v != null
                && v.ServerId == newViewFrame.ServerId
                && v.Id == newViewFrame.Id
                && v.GetType() == newViewFrame.GetType());
            if (cachedViewFrame == null)
            {
                return;
            }

            cachedViewFrame.Update(newViewFrame, null, true);
            newLayoutItem.ViewFrame = cachedViewFrame;
        }

        private void FillWithViewFrames<T>(Func<T, bool> filter, IList<T> items, IList<ViewFrame> traversed) where T : ViewFrame
        {
            // The check uses this container's IsSameViewFrame against every traversed entry, so an
            // equal frame already seen stops the walk even when it is a different instance.
            if (traversed.Any(new Func<ViewFrame, bool>(IsSameViewFrame)))
            {
                return;
            }

            traversed.Add(this);

            if (this is T self && filter(self))
            {
                items.Add(self);
            }

            foreach (LayoutItem item in LayoutItems)
            {
                // Children already traversed are skipped before the switch, so a view frame
                // reached through two containers is reported once.
                if (traversed.Any(new Func<ViewFrame, bool>(v => v != null ? v.IsSameViewFrame(item.ViewFrame) : false)))
                {
                    continue;
                }

                switch (item.ViewFrame)
                {
                    // Containers are matched first and test themselves against T inside the
                    // recursive call. Non-container T frames are recorded as traversed and added
                    // when the filter accepts them, and any other non-null frame is only recorded.
                    // A null view frame matches no case.
                    case ContainerViewFrame container:
                        container.FillWithViewFrames(filter, items, traversed);
                        break;
                    case T matching when matching != null:
                        traversed.Add(matching);
                        if (filter(matching))
                        {
                            items.Add(matching);
                        }

                        break;
                    case { } other:
                        traversed.Add(other);
                        break;
                }
            }
        }

        private static void UpdateProxyWebpageViewFrame(IReadOnlyList<ComponentWebPageModel> webPages, WebpageViewFrame webpageViewFrame)
        {
            // Matches on web page Id and server; with no match the frame keeps its current name,
            // uri, tooltip and status.
            ComponentWebPageModel webPage = webPages.FirstOrDefault(wp => wp.Id == webpageViewFrame.WebPageId && wp.ServerId == webpageViewFrame.ServerId);
            if (webPage != null)
            {
                webpageViewFrame.Name = webPage.Title;
                webpageViewFrame.Uri = webPage.WebPageUri.ToString();
                webpageViewFrame.Tooltip = webPage.ToolTip;
                webpageViewFrame.ProductionStatus = webPage.ProductionStatus;
            }
        }
    }
}

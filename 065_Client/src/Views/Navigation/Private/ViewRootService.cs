/*
 * Keeps a tree of ViewItemModel nodes in step with the view frames held by IViewCacheService, with
 * one branch per server under a single Root. Subscribe first syncs every server root already
 * cached, then listens for flushes. Each flush rebuilds, reconciles or removes only the flushed
 * server's branch and afterwards raises ViewRootUpdated. Layout items whose frame has no access,
 * or that are web pages with a WebPageId, are left out both when a branch is built and when it is
 * reconciled.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cache.Views;
using Client.Views.Data;
using System;
using System.Linq;

namespace Client.Views.Navigation.Private
{
    internal class ViewRootService : IViewRootService
    {
        private readonly IViewCacheService viewCacheService;
        private readonly Func<ViewFrame, LayoutItem, ViewItemModel> provider;

        public ViewRootService(IViewCacheService viewCacheService, Func<ViewFrame, LayoutItem, ViewItemModel> provider)
        {
            this.viewCacheService = viewCacheService;
            this.provider = provider;
            // Root has neither frame nor layout item; server branches are added to it as children.
            Root = provider(null, null);
        }

        public event EventHandler<EventArgs> ViewRootUpdated;

        public ViewItemModel Root { get; }

        public bool IsFlushed => viewCacheService.IsAnyServerFlushed();

        public void Subscribe()
        {
            foreach (RootViewFrame serverRoot in viewCacheService.Roots)
            {
                UpdateServerRoot(serverRoot.ServerId);
            }
            // The handler is attached only after the initial pass, and that pass raises no
            // ViewRootUpdated.
            viewCacheService.FlushPerformed += ViewCacheServiceOnFlushPerformed;
        }

        public void Unsubscribe()
        {
            viewCacheService.FlushPerformed -= ViewCacheServiceOnFlushPerformed;
        }

        private ViewItemModel CreateStructure(RootViewFrame viewRoot)
        {
            ViewItemModel root = provider(viewRoot, null);
            CreateChildren(viewRoot, root);
            return root;
        }

        private void UpdateStructure(ViewItemModel root, RootViewFrame viewRoot)
        {
            UpdateChildren(root, viewRoot);
        }

        private void UpdateChildren(ViewItemModel parent, FolderViewFrame viewParent)
        {
            // Every model matched below is taken out of this copy, and the models left over are
            // removed at the end.
            System.Collections.Generic.List<ViewItemModel> delete = parent.Children.ToList();
            int index = 0;
            foreach (LayoutItem item in viewParent.LayoutItems)
            {
                // Matches by LayoutItem.Id when the model's item has one, otherwise only through
                // == on the layout items themselves.
                ViewItemModel view = parent.Children.FirstOrDefault(c => (c.LayoutItem.Id.HasValue && c.LayoutItem.Id == item.Id) || c.LayoutItem == item);
                
                // Hidden items are skipped before index is incremented, so index is the insert
                // position just after the last visible child kept or added; a model that becomes hidden stays in
                // delete and is removed.
                if (item.ViewFrame?.HasAccess == false || IsPluginWebViewFrame(item.ViewFrame))
                {
                    continue;
                }

                if (view == null)
                {
                    // Newly added (not in parent), create and add
                    view = CreateChild(parent, item);
                    parent.Children.Insert(index, view);
                }
                else
                {
                    // Existing view, update
                    view.LayoutItem = item;
                    if (item.ViewFrame is FolderViewFrame folder)
                    {
                        UpdateChildren(view, folder);
                    }
                    delete.Remove(view);
                    // Matched models are never moved, only their position is read; with children
                    // [X, Y] and items [Y, Z, X], Z is inserted at 2 after Y and the result stays
                    // [X, Y, Z].
                    index = parent.Children.IndexOf(view);
                }
                index++;
            }

            foreach (ViewItemModel view in delete)
            {
                parent.Children.Remove(view);
            }
        }

        private void CreateChildren(FolderViewFrame parentView, ViewItemModel parent)
        {
            // A null ViewFrame passes this filter, the same as the skip test in UpdateChildren.
            foreach (LayoutItem item in parentView.LayoutItems.Where(l =>
                                                                     l.ViewFrame?.HasAccess != false && 
                                                                     IsPluginWebViewFrame(l.ViewFrame) == false))
            {
                parent.Children.Add(CreateChild(parent, item));
            }
        }
        
        private bool IsPluginWebViewFrame(ViewFrame viewFrame)
        {
            return viewFrame is WebpageViewFrame webpage && webpage.WebPageId.HasValue;
        }

        private ViewItemModel CreateChild(ViewItemModel parent, LayoutItem item)
        {
            // Child models get the layout item and no frame; Parent is set before the folder's own
            // children are created.
            ViewItemModel view = provider(null, item);
            view.Parent = parent;
            if (item.ViewFrame is FolderViewFrame folder)
            {
                CreateChildren(folder, view);
            }
            return view;
        }

        private void UpdateServerRoot(ServerId serverId)
        {
            try
            {
                RootViewFrame root = viewCacheService.GetServerRoot(serverId);

                // Children without a frame are skipped, and only the first branch found for the
                // server is used.
                ViewItemModel view = Root.Children.FirstOrDefault(c => c?.ViewFrame?.ServerId == serverId);

                // A cached root without access removes its branch just as a missing root does.
                if (root != null && !root.HasAccess)
                {
                    if (view != null)
                    {
                        Root.Children.Remove(view);
                    }
                    return;
                }

                if (view == null && root == null)
                {
                    Log.Warn("Unable to identify view root from server: {0}", serverId);
                }
                else if (root == null)
                {
                    Root.Children.Remove(view);
                }
                else if (view == null)
                {
                    view = CreateStructure(root);
                    view.Parent = Root;
                    Root.Children.Add(view);
                }
                else
                {
                    UpdateStructure(view, root);
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                Log.Debug(e.Message);
            }
        }

        private void ViewCacheServiceOnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            UpdateServerRoot(e.ServerId);
            // Raised after every flush, whatever the update did, so handlers see the updated tree.
            this.ViewRootUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}

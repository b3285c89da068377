/*
 * Mirrors the cached web pages whose presentation place is Component into the navigation tree,
 * grouped first by server and then by the page's group name. Pages with a blank group fall under
 * this plugin's GroupName. Start subscribes to the cache's added, updated and removed events and
 * rebuilds the tree through Refresh; Stop unsubscribes. Every tree edit goes through the
 * ChangeTree delegate, which hands a NavigationTreeChanger to each callback. If ChangeTree is
 * null, nothing is changed, so it must be set before Start for the first fill. When
 * FilterOnServerId is set, pages from other servers are skipped, and users can't add, remove, edit
 * or drop items here.
 */
#nullable disable
namespace Client.Views.Add.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using Client.Common.Cache.ComponentWebPages;
    using Client.Common.Cache.ComponentWebPages.Data;
    using Client.Properties;
    using Client.Views.Data;
    using Client.Views.Tab.Navigation;
    using PresentationPlace = WindowsClientApi.Services.WebPages.Dtos.PresentationPlace;

    internal class ComponentWebViewNavigationGroupPlugin : IComponentWebViewNavigationGroupPlugin, INavigationGroupPlugin
    {
        private readonly IWebPageCacheService webPageCacheService;

        /// <summary>
        /// Passed to ItemHelper.CreateChild as the property path for every item this plugin
        /// creates.
        /// </summary>
        public string SortProperty { get; } = "ViewFrame.Name";

        public ComponentWebViewNavigationGroupPlugin(IWebPageCacheService webPageCacheService) => this.webPageCacheService = webPageCacheService;

        /// <inheritdoc/>
        public Action<Action<NavigationTreeChanger>> ChangeTree { get; set; }

        /// <inheritdoc/>
        public string GroupName => Resources.ComponentNavigationViewModel_ComponentViews;

        public bool ForceServerRoot { get; set; }

        public string TelemetryName => "Components";

        public Telvonex.ClientCommunication.Servers.ServerId? FilterOnServerId { get; set; }

        /// <inheritdoc/>
        public void Start()
        {
            // Handlers are attached before Refresh loads the pages already in the cache, so later
            // cache changes reach the tree.
            this.webPageCacheService.WebPagesAdded += this.OnWebPagesAdded;
            this.webPageCacheService.WebPagesUpdated += this.OnWebPagesUpdated;
            this.webPageCacheService.WebPagesRemoved += this.OnWebPagesRemoved;

            this.Refresh();
        }

        /// <inheritdoc/>
        public void Stop()
        {
            // Only detaches the handlers; items already in the tree stay until another plugin call
            // or tree change removes them.
            this.webPageCacheService.WebPagesAdded -= this.OnWebPagesAdded;
            this.webPageCacheService.WebPagesUpdated -= this.OnWebPagesUpdated;
            this.webPageCacheService.WebPagesRemoved -= this.OnWebPagesRemoved;
        }

        /// <inheritdoc/>
        public bool CanAdd<T>(NavigationItem parent)
            where T : ViewFrame => false;

        /// <inheritdoc/>
        public void Add<T>(IViewModelBase owner, NavigationItem parent)
            where T : ViewFrame => throw new NotImplementedException();

        /// <inheritdoc/>
        public bool CanRemove(IEnumerable<NavigationItem> items) => false;

        /// <inheritdoc/>
        public Task RemoveAsync(IViewModelBase owner, IEnumerable<NavigationItem> items) => throw new NotImplementedException();

        /// <inheritdoc/>
        public bool CanEdit(NavigationItem item) => false;

        /// <inheritdoc/>
        public Task EditAsync(IViewModelBase owner, NavigationItem item) => throw new NotImplementedException();

        /// <inheritdoc/>
        public bool CanDrop(NavigationItem parent, int index, IReadOnlyList<NavigationItem> items) => false;

        /// <inheritdoc/>
        public void Drop(IViewModelBase owner, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items) => throw new NotImplementedException();

        /// <summary>
        /// Gives the add, remove and update paths the same group key. For example, a null, empty or
        /// "  " group maps to GroupName, while "Lab" stays "Lab".
        /// </summary>
        private string GetGroupName(string groupName)
        {
            if (string.IsNullOrWhiteSpace(groupName))
            {
                return this.GroupName;
            }

            return groupName;
        }

        /// <summary>
        /// Shared by Refresh and OnWebPagesAdded. A page is only added when its group has no item
        /// with the same WebPageId and ServerId, so repeated add events don't create duplicates.
        /// </summary>
        private void HandleWebPagesAdded(WebPagesEventArgs e, NavigationTreeChanger changer)
        {
            foreach (var page in e.WebPages.Where(p => p.PresentationPlace == PresentationPlace.Component))
            {
                // With no filter set, pages from every server pass.
                if (this.FilterOnServerId != null && this.FilterOnServerId != page.ServerId)
                {
                    continue;
                }

                // Creates the server's group root on first use, so a page in a new group gets its
                // own root.
                var group = changer.GetOrAddGroupRoot(page.ServerId, this.GetGroupName(page.Group));
                if (group?.TryFindItem(i =>
                    {
                        if (i is not null)
                        {
                            if (i.ViewFrame is WebpageViewFrame w)
                            {
                                return w.WebPageId == page.Id && w.ServerId == page.ServerId;
                            }
                        }

                        return false;
                    }) == null)
                {
                    // Copies the display fields from the cached page, and the URI is stored in its
                    // absolute string form.
                    var viewFrame = new WebpageViewFrame(null, null, page.ServerId)
                    {
                        Name = page.Title,
                        Tooltip = page.ToolTip,
                        ProductionStatus = page.ProductionStatus,
                        Uri = page.WebPageUri.AbsoluteUri,
                        WebPageId = page.Id
                    };

                    group.Children.Add(ItemHelper.CreateChild(viewFrame, group, this.SortProperty));
                }
            }
        }

        /// <summary>
        /// Clears every group root and then re-adds all matching pages from the cache. The server
        /// filter is applied both in the cache query and again inside HandleWebPagesAdded.
        /// </summary>
        private void Refresh() => this.ChangeTree?.Invoke(changer =>
        {
            changer.RemoveAllGroupRoots();

            var webpages = this.FilterOnServerId != null
                ? this.webPageCacheService.GetWebPageModels(p => p.ServerId == this.FilterOnServerId)
                : this.webPageCacheService.GetWebPageModels();

            // Wraps the cached list in event args so the same add path as the cache event is
            // reused.
            this.HandleWebPagesAdded(new WebPagesEventArgs(webpages), changer);
        });

        /// <summary>
        /// Looks up the group with GetGroupRoot rather than GetOrAddGroupRoot, so a page whose
        /// group isn't in the tree is simply ignored. A group root is dropped when its last child
        /// goes.
        /// </summary>
        private void OnWebPagesRemoved(object sender, WebPagesEventArgs e) => this.ChangeTree?.Invoke(changer =>
        {
            foreach (var page in e.WebPages.Where(p => p.PresentationPlace == PresentationPlace.Component))
            {
                if (this.FilterOnServerId != null && this.FilterOnServerId != page.ServerId)
                {
                    continue;
                }

                var group = changer.GetGroupRoot(page.ServerId, this.GetGroupName(page.Group));

                var item = group?.TryFindItem(i =>
                {
                    if (i.ViewFrame is WebpageViewFrame w)
                    {
                        return w.WebPageId == page.Id && w.ServerId == page.ServerId;
                    }

                    return false;
                });

                if (item != null)
                {
                    group.Children.Remove(item);

                    // If the group is empty, remove it too so it's not empty.
                    if (!group.Children.Any())
                    {
                        changer.RemoveGroupRoot(page.ServerId, this.GetGroupName(page.Group));
                    }
                }
            }
        });

        /// <summary>
        /// Searches the whole server root instead of one group, so an item is found even after its
        /// page moved to another group. Matching on Owner limits the search to items this plugin
        /// created.
        /// </summary>
        private void OnWebPagesUpdated(object sender, WebPagesEventArgs e) => this.ChangeTree?.Invoke(changer =>
        {
            foreach (var page in e.WebPages.Where(p => p.PresentationPlace == PresentationPlace.Component))
            {
                if (this.FilterOnServerId != null && this.FilterOnServerId != page.ServerId)
                {
                    continue;
                }

                var serverRoot = changer.GetServerRoot(page.ServerId);
                var item = serverRoot?.TryFindItem(i => i.Owner == this.GetType() && i.ViewFrame is WebpageViewFrame w && w.WebPageId == page.Id && w.ServerId == page.ServerId);

                if (item is not null && item.ViewFrame is WebpageViewFrame webpage)
                {
                    // If the owner has changed group, replace it somewhere else.
                    if (item.Parent.ViewFrame.Name != this.GetGroupName(page.Group))
                    {
                        // The old parent is held so that it can be emptied and removed using its
                        // own ServerId and Name, because page.Group already names the new group.
                        // For example, a page moving from a blank group to "Lab" leaves the
                        // GroupName root and lands under "Lab".
                        var group = item.Parent;

                        _ = group.Children.Remove(item);

                        // If the group is empty, remove it too so it's not empty.
                        if (!group.Children.Any())
                        {
                            changer.RemoveGroupRoot(group.ServerId, group.ViewFrame.Name);
                        }

                        // The existing item object is moved, not rebuilt, and the new root is
                        // created if needed.
                        changer.GetOrAddGroupRoot(page.ServerId, this.GetGroupName(page.Group)).Children.Add(item);
                    }

                    // Update values
                    webpage.Name = page.Title;
                    // The fields are refreshed in place after any move, and the group check above
                    // compares against the parent's name, not this item's.
                    webpage.Tooltip = page.ToolTip;
                    webpage.ProductionStatus = page.ProductionStatus;
                    webpage.Uri = page.WebPageUri.AbsoluteUri;
                }
            }
        });

        /// <summary>
        /// The handler is identical to Refresh's add step except that it starts from the event's
        /// pages and doesn't clear the tree first.
        /// </summary>
        private void OnWebPagesAdded(object sender, WebPagesEventArgs e) => this.ChangeTree?.Invoke(changer => this.HandleWebPagesAdded(e, changer));
    }
}

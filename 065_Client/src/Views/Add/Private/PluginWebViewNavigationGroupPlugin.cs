/*
 * Keeps one navigation-tree group of plugin web pages in step with the web page cache. Start
 * subscribes to the cache's added, updated and removed events and then rebuilds the tree, and Stop
 * unsubscribes. Every tree edit goes through the ChangeTree callback, which supplies a
 * NavigationTreeChanger, so nothing changes while it is null. Only pages meant for the client
 * navigation tree are shown, and only those on FilterOnServerId when it is set. They are grouped
 * under a root per server and page group. The user cannot add, remove, edit or drop items here.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Properties;
using Client.Views.Data;
using Client.Views.Tab.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using WebPagesEventArgs = Client.Common.Cache.WebPagePlugins.WebPagesEventArgs;

namespace Client.Views.Add.Private;

internal class PluginWebViewNavigationGroupPlugin : IPluginWebViewNavigationGroupPlugin
{
    private readonly IWebPageCacheService webPageCacheService;

    /// <summary>
    /// Passed to ItemHelper.CreateChild for every item this plugin creates.
    /// </summary>
    public string SortProperty { get; } = "ViewFrame.Name";

    public PluginWebViewNavigationGroupPlugin(IWebPageCacheService webPageCacheService)
    {
        this.webPageCacheService = webPageCacheService;
    }

    /// <summary>
    /// Must be assigned before Start for the initial Refresh to fill the tree; while it is null,
    /// every cache event is dropped without effect.
    /// </summary>
    public Action<Action<NavigationTreeChanger>>? ChangeTree { get; set; }

    public string GroupName => Resources.PluginNavigationViewModel_PluginViews;

    public bool ForceServerRoot { get; set; }

    public string TelemetryName => "Plugins";

    /// <summary>
    /// When set, each handler skips pages from other servers, and Refresh asks the cache only for
    /// this server's pages.
    /// </summary>
    public ServerId? FilterOnServerId { get; set; }

    /// <summary>
    /// Subscription comes before Refresh, so a page the cache adds during the rebuild still arrives
    /// through the event. HandleWebPagesAdded skips a page already under its group root, so a page
    /// delivered twice is not duplicated.
    /// </summary>
    public void Start()
    {
        webPageCacheService.WebPagesAdded += OnWebPagesAdded;
        webPageCacheService.WebPagesUpdated += OnWebPagesUpdated;
        webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
        Refresh();
    }

    /// <summary>
    /// Only detaches the handlers; items already in the tree stay where they are.
    /// </summary>
    public void Stop()
    {
        webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
        webPageCacheService.WebPagesUpdated -= OnWebPagesUpdated;
        webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
    }

    /// <summary>
    /// The group is read-only to the user: each Can method returns false and each matching action
    /// throws NotSupportedException.
    /// </summary>
    public bool CanAdd<T>(NavigationItem parent) where T : ViewFrame
    {
        return false;
    }

    public void Add<T>(IViewModelBase owner, NavigationItem parent) where T : ViewFrame
    {
        throw new NotSupportedException();
    }

    public bool CanRemove(System.Collections.Generic.IEnumerable<NavigationItem> items)
    {
        return false;
    }

    public Task RemoveAsync(IViewModelBase owner, System.Collections.Generic.IEnumerable<NavigationItem> items)
    {
        throw new NotSupportedException();
    }

    public bool CanEdit(NavigationItem item)
    {
        return false;
    }

    public Task EditAsync(IViewModelBase owner, NavigationItem item)
    {
        throw new NotSupportedException();
    }

    public bool CanDrop(NavigationItem parent, int index, System.Collections.Generic.IReadOnlyList<NavigationItem> items)
    {
        return false;
    }

    public void Drop(IViewModelBase owner, NavigationItem parent, int index, System.Collections.Generic.IReadOnlyList<NavigationItem> items)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// A blank or whitespace group falls back to the localized plugin-views name, e.g. "" or "  "
    /// becomes GroupName, while "Reports" stays "Reports".
    /// </summary>
    private string GetGroupName(string groupName)
    {
        return string.IsNullOrWhiteSpace(groupName) ? GroupName : groupName;
    }

    /// <summary>
    /// For each page, finds or creates the root for its server and group, then adds a new item only
    /// if that root has no item with the same page id and server. The duplicate check looks only
    /// inside that one group root.
    /// </summary>
    private void HandleWebPagesAdded(WebPagesEventArgs e, NavigationTreeChanger changer)
    {
        foreach (var page in e.WebPages.Where(p => p.PresentationPlace == WindowsClientApi.Services.WebPages.Dtos.PresentationPlace.ClientNavigationTree))
        {
            if (FilterOnServerId is not null && FilterOnServerId != page.ServerId)
            {
                continue;
            }

            var groupRoot = changer.GetOrAddGroupRoot(page.ServerId, GetGroupName(page.Group));

            if (groupRoot.TryFindItem(i => i.ViewFrame is WebpageViewFrame webpageViewFrame && webpageViewFrame.WebPageId == page.Id && webpageViewFrame.ServerId == page.ServerId) is null)
            {
                // The Uri is kept as the absolute string of WebPageUri, and WebPageId ties the
                // item back to the cache entry so that later updates and removals can find it.
                var viewFrame = new WebpageViewFrame(null, null, page.ServerId)
                {
                    Name = page.Title,
                    Tooltip = page.ToolTip,
                    ProductionStatus = page.ProductionStatus,
                    Uri = page.WebPageUri.AbsoluteUri,
                    WebPageId = page.Id
                };

                groupRoot.Children.Add(ItemHelper.CreateChild(viewFrame, groupRoot, SortProperty));
            }
        }
    }

    /// <summary>
    /// Clears every group root and rebuilds from the cache's current pages. It reuses the add path
    /// by wrapping the models in WebPagesEventArgs.
    /// </summary>
    private void Refresh()
    {
        ChangeTree?.Invoke(changer =>
        {
            changer.RemoveAllGroupRoots();

            var pageModels = FilterOnServerId is not null
                ? webPageCacheService.GetWebPageModels(p => FilterOnServerId == p.ServerId)
                : webPageCacheService.GetWebPageModels();

            HandleWebPagesAdded(new WebPagesEventArgs(pageModels), changer);
        });
    }

    /// <summary>
    /// Removes the matching item from its group root and drops the root once it has no children
    /// left. A page whose root or item is not found is ignored.
    /// </summary>
    private void OnWebPagesRemoved(object? sender, WebPagesEventArgs e)
    {
        ChangeTree?.Invoke(changer =>
        {
            foreach (var page in e.WebPages.Where(p => p.PresentationPlace == WindowsClientApi.Services.WebPages.Dtos.PresentationPlace.ClientNavigationTree))
            {
                if (FilterOnServerId is not null && FilterOnServerId != page.ServerId)
                {
                    continue;
                }

                var groupRoot = changer.GetGroupRoot(page.ServerId, GetGroupName(page.Group));

                if (groupRoot?.TryFindItem(i => i.ViewFrame is WebpageViewFrame webpageViewFrame && webpageViewFrame.WebPageId == page.Id && webpageViewFrame.ServerId == page.ServerId) is { } viewItem)
                {
                    groupRoot.Children.Remove(viewItem);

                    if (!groupRoot.Children.Any())
                    {
                        changer.RemoveGroupRoot(page.ServerId, GetGroupName(page.Group));
                    }
                }
            }
        });
    }

    /// <summary>
    /// Searches the whole server root rather than one group root, because the page's group may have
    /// changed. If the item's parent name differs from the resolved group name, the item moves to
    /// the new root, and an emptied old root is removed. Its fields are then overwritten in place.
    /// A page that is not already in the tree is not added here.
    /// </summary>
    private void OnWebPagesUpdated(object? sender, WebPagesEventArgs e)
    {
        ChangeTree?.Invoke(changer =>
        {
            foreach (var page in e.WebPages.Where(p => p.PresentationPlace == WindowsClientApi.Services.WebPages.Dtos.PresentationPlace.ClientNavigationTree))
            {
                if (FilterOnServerId is not null && FilterOnServerId != page.ServerId)
                {
                    continue;
                }

                var serverRoot = changer.GetServerRoot(page.ServerId);

                // The runtime type limits matches to items this plugin owns, so an item from
                // another plugin with the same page id is left untouched.
                var type = GetType();

                var navigationItem = serverRoot?.TryFindItem(i => i.Owner == type && i.ViewFrame is WebpageViewFrame webpageViewFrame &&
                                                                  webpageViewFrame.WebPageId == page.Id && webpageViewFrame.ServerId == page.ServerId);

                if (navigationItem is not null)
                {
                    if (navigationItem.ViewFrame is WebpageViewFrame navigationItemViewFrame)
                    {
                        if (navigationItem.Parent.ViewFrame.Name != GetGroupName(page.Group))
                        {
                            // remove from existing parent
                            var item = navigationItem.Parent;
                            item.Children.Remove(navigationItem);
                            if (!item.Children.Any())
                            {
                                // Uses the old parent's own server and name, because the page's
                                // group now resolves to a different root.
                                changer.RemoveGroupRoot(item.ServerId, item.ViewFrame.Name);
                            }

                            // add to new parent
                            // and possibly create new group root
                            var groupRoot = changer.GetOrAddGroupRoot(page.ServerId, GetGroupName(page.Group));
                            groupRoot.Children.Add(navigationItem);
                        }

                        // The same view frame object is updated in place; its WebPageId and server
                        // stay unchanged.
                        navigationItemViewFrame.Name = page.Title;
                        navigationItemViewFrame.Tooltip = page.ToolTip;
                        navigationItemViewFrame.ProductionStatus = page.ProductionStatus;
                        navigationItemViewFrame.Uri = page.WebPageUri.AbsoluteUri;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Forwards to the shared add logic inside one tree change.
    /// </summary>
    private void OnWebPagesAdded(object? sender, WebPagesEventArgs e)
    {
        ChangeTree?.Invoke(changer =>
        {
            HandleWebPagesAdded(e, changer);
        });
    }
}

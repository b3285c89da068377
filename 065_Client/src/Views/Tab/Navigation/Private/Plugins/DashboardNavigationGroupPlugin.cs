/*
 * Keeps a per-server "Dashboards" group in the navigation tree in step with the web pages held in
 * the web page cache. Start subscribes to the cache's added, updated and removed events and then
 * rebuilds the group for every known server. Stop detaches those handlers. Each handler and the
 * full rebuild edit the tree only inside a callback passed to ChangeTree, so nothing changes while
 * ChangeTree is null. A page belongs to the group only when IsDashboardPage accepts it. The add,
 * edit, remove and drop hooks all report false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Views.Data;
using IWebPageCacheService = Client.Common.Cache.ComponentWebPages.IWebPageCacheService;
using PresentationPlace = WindowsClientApi.Services.WebPages.Dtos.PresentationPlace;

namespace Client.Views.Tab.Navigation.Private.Plugins;

/// <summary>
/// Builds navigation items whose view frame is a WebpageViewFrame. Each item is matched back to its
/// page by the pair of ServerId and WebPageId.
/// </summary>
internal class DashboardNavigationGroupPlugin : IDashboardNavigationGroupPlugin
{
    /// <summary>
    /// Doubles as the telemetry name and as the Group value a page needs in order to count as a
    /// dashboard.
    /// </summary>
    private const string GroupFilterName = "Dashboards";

    private readonly IWebPageCacheService webPageCacheService;
    private readonly IServerInformationService serverInformationService;

    /// <summary>
    /// Passed to ItemHelper.CreateChild for every child this plugin creates, so all dashboard items
    /// are set up with the same sort key.
    /// </summary>
    public string SortProperty { get; } = "ViewFrame.Name";

    public DashboardNavigationGroupPlugin(IWebPageCacheService webPageCacheService, IServerInformationService serverInformationService)
    {
        this.webPageCacheService = webPageCacheService;
        this.serverInformationService = serverInformationService;
    }

    /// <summary>
    /// Set by the host. Every tree edit below is wrapped in a call to it, so it must be assigned
    /// before Start for the first rebuild to take effect.
    /// </summary>
    public Action<Action<NavigationTreeChanger>> ChangeTree { get; set; }
    public string GroupName => Properties.Resources.ViewNavigation_Dashboards;
    public string TelemetryName => GroupFilterName;
    public bool ForceServerRoot { get; set; }

    /// <summary>
    /// Subscribes before calling Refresh, so a page that arrives during the rebuild is still
    /// delivered to a handler.
    /// </summary>
    public void Start()
    {
        this.webPageCacheService.WebPagesAdded += OnWebPagesAdded;
        this.webPageCacheService.WebPagesUpdated += OnWebPagesUpdated;
        this.webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;

        Refresh();
    }

    public void Stop()
    {
        this.webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
        this.webPageCacheService.WebPagesUpdated -= OnWebPagesUpdated;
        this.webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
    }

    /// <summary>
    /// The Can* hooks all answer false, so the matching action methods are not expected to be
    /// reached through the hooks.
    /// </summary>
    public bool CanAdd<T>(NavigationItem parent) where T : ViewFrame
    {
        // NOTE: return false so that all webpage sub-classes are treated the same
        return false;
    }

    public void Add<T>(IViewModelBase owner, NavigationItem parent) where T : ViewFrame
    {
        throw new NotImplementedException();
    }

    public bool CanRemove(IEnumerable<NavigationItem> items)
    {
        // NOTE: return false so that all webpage sub-classes are treated the same
        return false;
    }

    public Task RemoveAsync(IViewModelBase owner, IEnumerable<NavigationItem> items)
    {
        throw new NotImplementedException();
    }

    public bool CanEdit(NavigationItem item)
    {
        // NOTE: return false so that all webpage sub-classes are treated the same
        return false;
    }

    public Task EditAsync(IViewModelBase owner, NavigationItem item)
    {
        throw new NotImplementedException();
    }

    public bool CanDrop(NavigationItem parent, int index, IReadOnlyList<NavigationItem> items)
    {
        // NOTE: return false so that all webpage sub-classes are treated the same
        return false;
    }

    public void Drop(IViewModelBase owner, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Runs a single ChangeTree callback that visits every server ID reported by the server
    /// information service.
    /// </summary>
    private void Refresh()
    {
        ChangeTree?.Invoke(changer =>
        {
            foreach (ServerId serverId in this.serverInformationService.GetAllServerIds())
                Refresh(serverId, changer);
        });
    }

    /// <summary>
    /// Rebuilds one server's group from the cache. If the cache has no dashboard pages for that
    /// server, the group root is removed. Otherwise all of its children are replaced.
    /// </summary>
    private void Refresh(ServerId serverId, NavigationTreeChanger changer)
    {
        // An ArgumentOutOfRangeException from any step here is logged at debug level. The server's
        // group is then left as the failed step left it, and the outer loop goes on to the next
        // server.
        try
        {
            IReadOnlyList<ComponentWebPageModel> webPages = GetDashboardPages(serverId);

            if (!webPages.Any())
            {
                changer.RemoveGroupRoot(serverId, GroupName);
                return;
            }

            NavigationItem groupRoot = changer.GetOrAddGroupRoot(serverId, GroupName);

            if (groupRoot is null)
                return;

            // Clearing first means pages that were dropped from the cache do not linger when the
            // children are rebuilt.
            groupRoot.Children.Clear();

            foreach (ComponentWebPageModel page in webPages)
            {
                groupRoot.Children.Add(ItemHelper.CreateChild(CreateWebpageViewFrame(page), groupRoot, SortProperty));
            }
        }
        catch (ArgumentOutOfRangeException ex)
        {
            Telvonex.Core.Logging.Log.Debug(ex);
        }
    }

    /// <summary>
    /// A page that already has an item under its server's group root is skipped, so a repeated add
    /// event does not create a duplicate.
    /// </summary>
    private void OnWebPagesAdded(object sender, WebPagesEventArgs e)
    {
        ChangeTree?.Invoke(changer =>
        {
            foreach (ComponentWebPageModel page in e.WebPages.Where(IsDashboardPage))
            {
                NavigationItem groupRoot = changer.GetOrAddGroupRoot(page.ServerId, GroupName);

                if (groupRoot is null)
                    continue;

                NavigationItem itemWebPageToRemove = groupRoot.TryFindItem(i =>
                    i.ViewFrame is WebpageViewFrame webpageViewFrame && webpageViewFrame.ServerId == page.ServerId && webpageViewFrame.WebPageId == page.Id);

                if (itemWebPageToRemove is not null)
                    continue;

                groupRoot.Children.Add(ItemHelper.CreateChild(CreateWebpageViewFrame(page), groupRoot, SortProperty));
            }
        });
    }

    /// <summary>
    /// Deletes the group root once its last item goes, so an empty "Dashboards" group is never left
    /// behind.
    /// </summary>
    private void OnWebPagesRemoved(object sender, WebPagesEventArgs e)
    {
        ChangeTree?.Invoke(changer =>
        {
            foreach (ComponentWebPageModel page in e.WebPages.Where(IsDashboardPage))
            {
                NavigationItem groupRoot = changer.GetGroupRoot(page.ServerId, GroupName);

                if (groupRoot is null)
                    continue;

                NavigationItem itemWebPageToRemove = groupRoot.TryFindItem(i =>
                    i.ViewFrame is WebpageViewFrame webpageViewFrame && webpageViewFrame.ServerId == page.ServerId && webpageViewFrame.WebPageId == page.Id);

                if (itemWebPageToRemove is null)
                    continue;

                groupRoot.Children.Remove(itemWebPageToRemove);

                if (!groupRoot.Children.Any())
                    changer.RemoveGroupRoot(page.ServerId, GroupName);
            }
        });
    }

    /// <summary>
    /// The filter checks only PresentationPlace, so a dashboard-place page whose Group changed, for
    /// example from "Dashboards" to "Reports", still reaches the removal branch below.
    /// </summary>
    private void OnWebPagesUpdated(object sender, WebPagesEventArgs e)
    {
        ChangeTree?.Invoke(changer =>
        {
            foreach (ComponentWebPageModel page in e.WebPages.Where(p => p.PresentationPlace == PresentationPlace.Dashboard))
            {
                NavigationItem groupRoot = changer.GetGroupRoot(page.ServerId, GroupName);

                // groupRoot may be null here, and then item is null too.
                NavigationItem item = groupRoot?.TryFindItem(i =>
                    i.ViewFrame is WebpageViewFrame webpageViewFrame && webpageViewFrame.ServerId == page.ServerId && webpageViewFrame.WebPageId == page.Id);

                // The page is no longer a dashboard, so any item it had is removed, along with the
                // group root if that leaves it empty.
                if (!IsDashboardPage(page))
                {
                    if (item is not null)
                    {
                        groupRoot.Children.Remove(item);

                        if (!groupRoot.Children.Any())
                            changer.RemoveGroupRoot(page.ServerId, GroupName);
                    }

                    continue;
                }

                // The page now qualifies but has no item, for example after its Group changed to
                // "Dashboards". The group root is created if needed and an item is added.
                if (item is null)
                {
                    groupRoot = changer.GetOrAddGroupRoot(page.ServerId, GroupName);

                    if (groupRoot is not null)
                        groupRoot.Children.Add(ItemHelper.CreateChild(CreateWebpageViewFrame(page), groupRoot, SortProperty));

                    continue;
                }

                // The item already exists, so its view frame is updated in place rather than
                // replaced. Only the title, tooltip, status and URI are refreshed.
                if (item.ViewFrame is WebpageViewFrame viewFrame)
                {
                    viewFrame.Name = page.Title;
                    viewFrame.Tooltip = page.ToolTip;
                    viewFrame.ProductionStatus = page.ProductionStatus;
                    viewFrame.Uri = page.WebPageUri.AbsoluteUri;
                }
            }
        });
    }

    /// <summary>
    /// The cache applies the predicate, which limits the result to this server's pages that pass
    /// IsDashboardPage.
    /// </summary>
    private IReadOnlyList<ComponentWebPageModel> GetDashboardPages(ServerId serverId)
    {
        return webPageCacheService.GetWebPageModels(p => p.ServerId == serverId && IsDashboardPage(p));
    }

    /// <summary>
    /// The group name is compared ignoring case, so "dashboards" matches but "Dashboard" does not.
    /// The presentation place must also be Dashboard.
    /// </summary>
    private static bool IsDashboardPage(ComponentWebPageModel page)
    {
        return page.PresentationPlace == PresentationPlace.Dashboard && string.Equals(page.Group, GroupFilterName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Copies the page's fields into a new frame marked IsDashboard. WebPageId and ServerId are the
    /// keys that the event handlers later use to find this item.
    /// </summary>
    private static WebpageViewFrame CreateWebpageViewFrame(ComponentWebPageModel page)
    {
        return new WebpageViewFrame(null, null, page.ServerId)
        {
            Name = page.Title,
            Tooltip = page.ToolTip,
            ProductionStatus = page.ProductionStatus,
            Uri = page.WebPageUri.AbsoluteUri,
            WebPageId = page.Id,
            IsDashboard = true
        };
    }
}

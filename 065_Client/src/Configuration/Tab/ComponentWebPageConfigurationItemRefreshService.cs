/*
 * Keeps the configuration tab's list of component web page items in step with the web page cache.
 * Refresh takes the collection's write lock, reads the cached pages meant for the configuration
 * tab, and snapshots the web page items already listed. It then removes stale items before
 * updating or adding one item per web page key. Only the first cached page for a key is shown, so
 * a key served by several servers appears once. RefreshIcons takes the same lock but changes no
 * items and only raises icon change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Extensions.System.Threading;
using Client.Configuration.WebPage;
using WindowsClientApi.Services.WebPages.Dtos;
using Telvonex.Core.Logging;

namespace Client.Configuration.Tab
{
    public class ComponentWebPageConfigurationItemRefreshService : IComponentWebPageConfigurationItemRefreshService
    {
        private readonly IWebPageCacheService webPageCacheService;
        /// <summary>
        /// Factory that builds a list item from a cached page; it is called only for pages with no
        /// matching item in the list.
        /// </summary>
        private readonly Func<ComponentWebPageModel, ComponentWebPageConfigurationViewModel> webPageProvider;

        public ComponentWebPageConfigurationItemRefreshService(
            IWebPageCacheService webPageCacheService,
            Func<ComponentWebPageModel, ComponentWebPageConfigurationViewModel> webPageProvider)
        {
            this.webPageCacheService = webPageCacheService;
            this.webPageProvider = webPageProvider;
        }

        /// <summary>
        /// A null collection is logged as a warning and ignored. Only web page items are touched,
        /// and items of other types are skipped.
        /// </summary>
        public void RefreshIcons(IConcurrentObservableCollection<IConfigurationItem> configurationItems)
        {
            if (configurationItems == null)
            {
                Log.Warn("Unable to refresh icons, list of configuration items not found");
                return;
            }

            Log.Debug("Refreshing icons");
            configurationItems.SyncLock.Write(() =>
            {
                // The list is copied so the items are enumerated from a fixed snapshot.
                var componentWebPages = configurationItems.OfType<ComponentWebPageConfigurationViewModel>().ToList();
                foreach (var webPage in componentWebPages)
                {
                    webPage.RefreshIcon();
                }
            });
            Log.Debug("Finished refreshing icons");
        }

        public void Refresh(IConcurrentObservableCollection<IConfigurationItem> configurationItems)
        {
            if (configurationItems == null)
                return;

            Log.Debug("Refreshing configuration items");
            // Removal and addition run under one write lock, so other readers never see a list
            // that is only partly updated.
            configurationItems.SyncLock.Write(() => { InternalRefresh(configurationItems); });
            Log.Debug("Finished refreshing configuration items");
        }

        private void InternalRefresh(IConcurrentObservableCollection<IConfigurationItem> configurationItems)
        {
            // Pages for any other presentation place never enter the list, and any listed item
            // whose key is only on such pages is removed.
            var allCurrentComponentWebPages =
                webPageCacheService.GetWebPageModels(p => p.PresentationPlace == PresentationPlace.ConfigurationTab);
            // The snapshot is taken before removal, so the removal loop enumerates this copy while
            // it deletes from configurationItems.
            var componentWebPagesShownInList =
                configurationItems.OfType<ComponentWebPageConfigurationViewModel>().ToList();

            // Removal runs first and drops entries whose key is gone or now first belongs to
            // another server.
            RemoveDisconnectedComponentPages(configurationItems, allCurrentComponentWebPages,
                componentWebPagesShownInList);
            AddNewlyConnectedOrUpdateExistingComponentPages(configurationItems, allCurrentComponentWebPages,
                componentWebPagesShownInList);
        }

        private void AddNewlyConnectedOrUpdateExistingComponentPages(
            IConcurrentObservableCollection<IConfigurationItem> configurationItems,
            IEnumerable<ComponentWebPageModel> allCurrentComponentWebPages,
            IReadOnlyCollection<ComponentWebPageConfigurationViewModel> componentWebPagesShownInList)
        {
            // GroupBy keeps the order in which each key first appears, so group.First() is the
            // same page that removal found with FirstOrDefault. For example, if the cache lists
            // key K on server A and then on server B, the item for A is kept or added, and any
            // item for K on B has already been removed.
            var groupedByWebPageKey = allCurrentComponentWebPages.GroupBy(x => x.WebPageKey).ToList();
            foreach (var group in groupedByWebPageKey)
            {
                var currentComponentWebPageFirstInGroup = group.First();
                var componentWebPageShownInList = componentWebPagesShownInList.FirstOrDefault(componentWebpage =>
                    componentWebpage.WebPageKey == currentComponentWebPageFirstInGroup.WebPageKey &&
                    componentWebpage.ServerId == currentComponentWebPageFirstInGroup.ServerId);

                // A match is updated in place, so the existing view model and its web page view
                // model are kept.
                if (componentWebPageShownInList != null)
                {
                    Log.Debug($"Update {currentComponentWebPageFirstInGroup.Title}");
                    componentWebPageShownInList.UpdateFrom(currentComponentWebPageFirstInGroup);
                    continue;
                }

                Log.Debug($"Add {currentComponentWebPageFirstInGroup.Title}");
                // An unmatched page gets a new item from the factory, added to the live collection
                // rather than to the snapshot.
                configurationItems.Add(webPageProvider(currentComponentWebPageFirstInGroup));
            }
        }

        /// <summary>
        /// Each listed item is checked against the first cached page that has the same key.
        /// </summary>
        private static void RemoveDisconnectedComponentPages(IConcurrentObservableCollection<IConfigurationItem> configurationItems,
            IReadOnlyList<ComponentWebPageModel> allCurrentComponentWebPages,
            List<ComponentWebPageConfigurationViewModel> componentWebPagesShownInList)
        {
            foreach (var componentWebPageShownInList in componentWebPagesShownInList)
            {
                // An entry stays only while the first cached page with its key is on its server,
                // the page the add step shows.
                var componentWebPage = allCurrentComponentWebPages.FirstOrDefault(componentWebPage =>
                    componentWebPage.WebPageKey == componentWebPageShownInList.WebPageKey);
                if (componentWebPage is null || componentWebPage.ServerId != componentWebPageShownInList.ServerId)
                {
                    Log.Debug(
                        $"Removing webpage {componentWebPageShownInList.WebPageId}, {componentWebPageShownInList.Title}, {componentWebPageShownInList.WebPageKey} from disconnected component.");
                    // The item is deleted from the live collection, not from the snapshot that is
                    // being enumerated.
                    configurationItems.Remove(componentWebPageShownInList);
                }
            }
        }
    }
}

/*
 * Keeps the plugin web pages in the configuration list in step with the web page cache.
 * RefreshIcons and Refresh each take the collection's write lock. Refresh then runs
 * InternalRefresh, which reads the cached pages placed in the configuration list and snapshots the
 * plugin entries already shown. Removal runs first and then the add-or-update pass, and both
 * passes compare against that same snapshot. For any web page key, only the first cached model is
 * kept, so pages that share a key across servers appear once.
 */
using System;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.Extensions.System.Threading;
using Client.Configuration.WebPage;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Configuration.Tab
{
    public class PluginWebPageConfigurationItemRefreshService : IPluginWebPageConfigurationItemRefreshService
    {
        private readonly IWebPageCacheService webPageCacheService;
        private readonly Func<PluginWebPageModel, PluginWebPageConfigurationViewModel> webPageProvider;

        public PluginWebPageConfigurationItemRefreshService(
            IWebPageCacheService webPageCacheService,
            Func<PluginWebPageModel, PluginWebPageConfigurationViewModel> webPageProvider)
        {
            this.webPageCacheService = webPageCacheService;
            this.webPageProvider = webPageProvider;
        }

        /// <summary>
        /// A null collection is logged as a warning and ignored. Otherwise, each plugin entry
        /// re-raises its icon key change while the write lock is held. Entries are not added or
        /// removed here.
        /// </summary>
        public void RefreshIcons(IConcurrentObservableCollection<IConfigurationItem> configurationItems)
        {
            if (configurationItems == null)
            {
                Log.Warn($"Unable to refresh icons, list of configuration items not found");
                return;
            }

            Log.Debug($"Refreshing icons");
            configurationItems.SyncLock.Write(() =>
            {
                // The loop runs over a copied list, so entries are not read from the locked
                // collection while they are being enumerated.
                foreach (var pluginWebPage in configurationItems.OfType<PluginWebPageConfigurationViewModel>().ToList())
                {
                    pluginWebPage.RefreshIcon();
                }
            });
            Log.Debug($"Finished refreshing icons");
        }

        /// <summary>
        /// Unlike RefreshIcons, a null collection is ignored here without logging.
        /// </summary>
        public void Refresh(IConcurrentObservableCollection<IConfigurationItem> configurationItems)
        {
            if (configurationItems == null)
            {
                return;
            }

            Log.Debug($"Refreshing configuration items");
            configurationItems.SyncLock.Write(() =>
            {
                // The whole diff runs inside one write lock, so other lock users never see a
                // half-applied removal or addition.
                InternalRefresh(configurationItems);
            });
            Log.Debug($"Finished refreshing configuration items");
        }

        private void InternalRefresh(IConcurrentObservableCollection<IConfigurationItem> configurationItems)
        {
            var allCurrentPluginWebPages =
                webPageCacheService.GetWebPageModels(p => p.PresentationPlace == PresentationPlace.ConfigurationList);

            // This snapshot is taken before any removal. Both passes use it, so the add pass can
            // still match entries that were just removed. Those entries differ in server, so they
            // never match.
            var pluginWebPagesShownInList = configurationItems
                .OfType<PluginWebPageConfigurationViewModel>()
                .ToList();

            RemoveDisconnectedPluginPages(
                configurationItems,
                allCurrentPluginWebPages,
                pluginWebPagesShownInList);

            AddNewlyConnectedOrUpdateExistingPluginPages(
                configurationItems,
                allCurrentPluginWebPages,
                pluginWebPagesShownInList);
        }

        /// <summary>
        /// A group is added or updated only when an entry with the same key and server exists. For
        /// example, if key K moves from server A to server B, the A entry was removed earlier and a
        /// new B entry is built through webPageProvider.
        /// </summary>
        private void AddNewlyConnectedOrUpdateExistingPluginPages(
            IConcurrentObservableCollection<IConfigurationItem> configurationItems,
            System.Collections.Generic.IEnumerable<PluginWebPageModel> allCurrentPluginWebPages,
            System.Collections.Generic.IReadOnlyCollection<PluginWebPageConfigurationViewModel> pluginWebPagesShownInList)
        {
            // Group the webpages by webPageKey and add / update all pages in the group
            // This is the only way we can prevent duplicates if multiple servers share the same device id
            var uniqueCurrentPluginPageGroup = allCurrentPluginWebPages
                .GroupBy(x => x.WebPageKey)
                .ToList();

            foreach (var currentPluginWebPageGroup in uniqueCurrentPluginPageGroup)
            {
                // Only the first server's model in each group is shown. Entries match on both key
                // and server, so if the first server changes, a new entry is added and the old one
                // is removed in the same refresh.
                var currentPluginWebPageFirstInGroup = currentPluginWebPageGroup.First();

                var existingPluginWebPage = pluginWebPagesShownInList.FirstOrDefault(pluginWebpage =>
                    pluginWebpage.WebPageKey == currentPluginWebPageFirstInGroup.WebPageKey &&
                    pluginWebpage.ServerId == currentPluginWebPageFirstInGroup.ServerId);
                if (existingPluginWebPage != null)
                {
                    Log.Debug($"Update {currentPluginWebPageFirstInGroup.Title}");
                    existingPluginWebPage.UpdateFrom(currentPluginWebPageFirstInGroup);
                }
                else
                {
                    Log.Debug($"Add {currentPluginWebPageFirstInGroup.Title}");
                    configurationItems.Add(webPageProvider(currentPluginWebPageFirstInGroup));
                }
            }
        }

        /// <summary>
        /// An entry is removed when its key is no longer cached or when the first cached model for
        /// its key belongs to another server. The loop goes over the snapshot list, so removing
        /// from the collection does not disturb it.
        /// </summary>
        private static void RemoveDisconnectedPluginPages(
            IConcurrentObservableCollection<IConfigurationItem> configurationItems,
            System.Collections.Generic.IReadOnlyList<PluginWebPageModel> allCurrentPluginWebPages,
            System.Collections.Generic.List<PluginWebPageConfigurationViewModel> pluginWebPagesShownInList)
        {
            // Search for pages shown in list that should be removed
            foreach (var pluginWebPageShownInList in pluginWebPagesShownInList)
            {
                var pluginWebPage = allCurrentPluginWebPages.FirstOrDefault(pluginWebpage =>
                    pluginWebpage.WebPageKey == pluginWebPageShownInList.WebPageKey);

                if (pluginWebPage == null || pluginWebPage.ServerId != pluginWebPageShownInList.ServerId)
                {
                    Log.Debug($"Removing webpage {pluginWebPageShownInList.WebPageId}, {pluginWebPageShownInList.Title}, {pluginWebPageShownInList.WebPageKey} from disconnected plugin.");
                    configurationItems.Remove(pluginWebPageShownInList);
                }
            }
        }
    }
}

/*
 * Builds and manages the configuration tab's page list: permitted standard items come first, then
 * cached web pages shown on the configuration page, and one item is kept selected and current.
 * SelectedItem is the list selection and CurrentConfigurationItem is the page actually shown;
 * while the tab is visible, a switch goes through NavigateToItemAsync, where the old page can
 * refuse to be left. Permission, web-page and icon events are subscribed only between OnLoaded and
 * OnUnloaded, and their handlers queue a rebuild or refresh on the UI thread at ContextIdle. The
 * current page is saved to TabInfo and restored from it.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Cache.Permission;
using Client.Common.Extensions;
using Client.Common.Extensions.System.Threading;
using Client.Configuration.WebPage;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using System.Threading.Tasks;
using Client.Common.Telemetering;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Application.Help;

namespace Client.Configuration.Tab
{
    public class ConfigurationTabViewModel : TabViewModelBase
    {
        /// <summary>
        /// Read only by UpdateItems, once permissions are flushed, non-empty and changed, and each
        /// item is kept only if HasAccess passes for those permissions.
        /// </summary>
        private readonly Lazy<IEnumerable<IStandardConfigurationItem>> lazyItems;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly Func<ComponentWebPageModel, ComponentWebPageConfigurationViewModel> webPageProvider;
        private readonly IComponentWebPageConfigurationItemRefreshService componentWebPageConfigurationItemRefreshService;
        private readonly IIconCacheService iconCacheService;
        private readonly IGeneralClientSettings generalClientSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly IUserPermissionsCacheService permissionsCacheService;

        /// <summary>
        /// The last permissions a full rebuild used; an equal value on a later UpdateItems skips
        /// the rebuild and only refreshes web pages.
        /// </summary>
        private TotalUserPermissionsDto oldPermissions;

        /// <summary>
        /// True between OnLoaded and OnUnloaded; the navigation callbacks pass its negation to the
        /// current page as "first time loaded" or "unloaded".
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// True only during ResetCollectionToEnsureNavigationModeChange, so that re-selecting a
        /// page after the reset stores the value without any navigation calls.
        /// </summary>
        private bool isResetting;

        public ConfigurationTabViewModel(IDispatcherService dispatcherService, IUserPermissionsCacheService permissionsCacheService,
            Lazy<IEnumerable<IStandardConfigurationItem>> lazyItems,
            IWebPageCacheService webPageCacheService, Func<ComponentWebPageModel, ComponentWebPageConfigurationViewModel> webPageProvider,
            IComponentWebPageConfigurationItemRefreshService componentWebPageConfigurationItemRefreshService,
            IIconCacheService iconCacheService, IGeneralClientSettings generalClientSettings)
        {
            this.dispatcherService = dispatcherService;
            this.permissionsCacheService = permissionsCacheService;
            this.lazyItems = lazyItems;
            this.webPageCacheService = webPageCacheService;
            this.webPageProvider = webPageProvider;
            this.componentWebPageConfigurationItemRefreshService = componentWebPageConfigurationItemRefreshService;
            this.iconCacheService = iconCacheService;
            this.generalClientSettings = generalClientSettings;

            Filter = string.Empty;
            ConfigurationItems = new ConcurrentObservableCollection<IConfigurationItem>();
            Name = Properties.Resources.Workspace_Configuration;
            IconTemplateKey = IconKeys.SettingsIconTemplate;

            // Runs before any event is subscribed; if permissions are not yet flushed it only
            // queues a web page refresh, and OnLoaded calls it again.
            UpdateItems();
        }

        public override TabIdentifier Identifier => TabIdentifier.Configuration;

        public override string TelemetryName => UserInteractionTelemetryResources.Configuration;

        public override string AutomationId => "configuration";

        /// <summary>
        /// Null when no page is current.
        /// </summary>
        public override string HelpTopic => ((IHelpTopic)CurrentConfigurationItem)?.HelpTopic;

        public string Filter
        {
            get => Get<string>();
            set
            {
                Set(value);

                // Clearing the filter puts the list selection back on the page that is actually
                // shown, which may differ after a filtered list selected something else.
                if (string.IsNullOrWhiteSpace(value))
                {
                    // If the filter becomes empty, we use the currently selected configuration page as the item to select
                    SelectedItem = CurrentConfigurationItem;
                }
            }
        }

        public bool IsCompactMode
        {
            get => generalClientSettings.IsUsingConfigurationMenuCompactMode;
            set
            {
                // The unchanged case returns early so the setting is not rewritten and the
                // collection is not rebuilt.
                if (value == generalClientSettings.IsUsingConfigurationMenuCompactMode)
                {
                    return;
                }

                if (value) // If changed to compact mode, empty the filter
                {
                    // Compact mode has no filter, so any text is dropped before switching.
                    Filter = string.Empty;
                }

                generalClientSettings.IsUsingConfigurationMenuCompactMode = value;
                OnPropertiesChanged(nameof(IsCompactMode));

                // Re-adds the same items so the list redraws in the new navigation mode.
                ResetCollectionToEnsureNavigationModeChange();
            }
        }

        public IConcurrentObservableCollection<IConfigurationItem> ConfigurationItems
        {
            get => Get<IConcurrentObservableCollection<IConfigurationItem>>();
            private set => Set(value);
        }

        public IConfigurationItem SelectedItem
        {
            get => Get<IConfigurationItem>();
            set
            {
                if (value == SelectedItem)
                {
                    return;
                }

                // A null value, or any value during a reset, is only stored below with no
                // navigation calls.
                if (value != null && !isResetting)
                {
                    value.TabId = TabId;
                    if (IsNavigatedTo)
                    {
                        // The selection is stored later by NavigateToItemAsync, and only if the
                        // old page lets go, so this path returns without calling Set.
                        NavigateToItemAsync(value).CrashOnFaulted();
                        return;
                    }
                    else
                    {
                        // When the tab is not shown, the switch is immediate: the old page's
                        // OnNavigatingFromAsync(true) is neither awaited nor checked, and the new
                        // page gets OnNavigatedFrom(false); OnNavigatedTo reaches it later through
                        // this tab's OnNavigatedTo.
                        CurrentConfigurationItem?.OnNavigatingFromAsync(true).CrashOnFaulted();
                        value.OnNavigatedFrom(false);

                        Log.Info("ControlEvent - Changing configuration page to {0}", value);

                        CurrentConfigurationItem = value;
                    }
                }

                Set(value);
            }
        }

        public IConfigurationItem CurrentConfigurationItem
        {
            get => Get<IConfigurationItem>();
            set => Set(value);
        }

        public override bool IsActive
        {
            get => base.IsActive;
            set
            {
                base.IsActive = value;
                // Keeps the shown page's active flag equal to the tab's.
                if (CurrentConfigurationItem != null) CurrentConfigurationItem.IsActive = value;
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            isLoaded = true;

            // Each subscription here is removed in OnUnloaded, so handlers run only while the tab
            // is loaded.
            permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;

            webPageCacheService.WebPagesAdded += OnWebPagesChanged;
            webPageCacheService.WebPagesUpdated += OnWebPagesChanged;
            webPageCacheService.WebPagesRemoved += OnWebPagesChanged;

            iconCacheService.IconsUpdated += OnIconsChanged;

            // Picks up permission or web page changes that happened before the subscriptions above
            // existed.
            UpdateItems();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            isLoaded = false;

            permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;

            webPageCacheService.WebPagesAdded -= OnWebPagesChanged;
            webPageCacheService.WebPagesUpdated -= OnWebPagesChanged;
            webPageCacheService.WebPagesRemoved -= OnWebPagesChanged;

            iconCacheService.IconsUpdated -= OnIconsChanged;
        }

        public override void OnTabAdded()
        {
            base.OnTabAdded();
        }

        public override async Task<bool> OnTabRemovingAsync(bool isForced = false)
        {
            if (CurrentConfigurationItem == null)
            {
                return await base.OnTabRemovingAsync(isForced); // Call the base method if the item is not loaded. This could happen if there was no permissions on any of the configuration items.
            }

            // The current page decides whether the tab may close, for example when it has unsaved
            // changes to confirm.
            return await CurrentConfigurationItem.OnTabRemovingAsync(isForced);
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();
            CurrentConfigurationItem?.OnTabRemoved();
        }

        public void GoToPage(ConfigureItemId configureItemId)
        {
            // Nothing happens when no item has this id, for instance when the items are not built
            // yet or the user lacks access.
            var item = ConfigurationItems.FirstOrDefault(i => i.NavigationId == configureItemId);
            if (item == null)
            {
                return;
            }

            SelectedItem = item;
        }

        public override TabInfo GetTabInfo()
        {
            var info = base.GetTabInfo();

            // Stored as the enum name; ApplyTabInfo parses it back with Enum.TryParse.
            info.ConfigurationPage = CurrentConfigurationItem?.NavigationId.ToString();

            if (CurrentConfigurationItem is ComponentWebPageConfigurationViewModel webPageConfigurationViewModel)
            {
                info.WebPageKey = webPageConfigurationViewModel.WebPageKey;
                // Web page items also need their key and selected server, because
                // GoToConfigurationWebPage looks the page up by both.
                info.ServerId = (Guid)webPageConfigurationViewModel.WebPageViewModel.ServerSelectionViewModel.SelectedServerId;
            }

            return info;
        }

        public override void ApplyTabInfo(TabInfo info)
        {
            base.ApplyTabInfo(info);

            // A missing or unknown page name restores nothing beyond the base tab state.
            if (!Enum.TryParse<ConfigureItemId>(info.ConfigurationPage, out ConfigureItemId navigationId))
            {
                return;
            }

            if (navigationId == ConfigureItemId.WebPageConfiguration)
            {
                GoToConfigurationWebPage(info);
            }
            else
            {
                // Just scroll to the item. It may not be available since the configuration tab is loaded async on startup so that other parts can load first
                GoToPage(navigationId);
            }
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            bool firstTimeLoaded = !isLoaded;
            CurrentConfigurationItem?.OnNavigatedTo(firstTimeLoaded);
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();

            bool unloaded = !isLoaded;
            // The result of OnNavigatingFromAsync is not awaited here, so the page cannot stop the
            // tab from being left.
            CurrentConfigurationItem?.OnNavigatingFromAsync(true).CrashOnFaulted();
            CurrentConfigurationItem?.OnNavigatedFrom(unloaded);
        }

        private void OnIconsChanged(object sender, EventArgs e)
        {
            componentWebPageConfigurationItemRefreshService.RefreshIcons(ConfigurationItems);
        }

        private async Task NavigateToItemAsync(IConfigurationItem value)
        {
            var oldItem = CurrentConfigurationItem;
            // A false result from the old page cancels the switch.
            if (oldItem != null && !await oldItem.OnNavigatingFromAsync(false))
            {
                //If true disallow to continue exiting configuration page
                Set<IConfigurationItem>(null, nameof(SelectedItem));

                // Setting null first makes the later restore a real change of the stored value, so
                // bindings are told to show the old item again once the UI thread is free.
                dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    Set(oldItem, nameof(SelectedItem));
                });
            }
            else
            {
                // The old page is told it was left before the new one is told it is shown, and
                // only then does the new page become current and selected.
                oldItem?.OnNavigatedFrom(false);
                value.OnNavigatedTo(false);

                Log.Info("ControlEvent - Changing configuration page to {0}", value);

                CurrentConfigurationItem = value;

                Set(value, nameof(SelectedItem));
            }
        }

        private void UpdateItems()
        {
            var permissions = permissionsCacheService.TotalPermissions;

            // For example, if the same permissions come in again, or none are flushed yet, only
            // web page items are refreshed in place and the list is not rebuilt.
            if (permissions.HasNoPermissions || !permissionsCacheService.IsPermissionsFlushed || permissions == oldPermissions)
            {
                AddWebPagesWhenPermissionNotChanged();
                return;
            }

            oldPermissions = permissions;

            var filteredItems = lazyItems.Value.Where(i => i.HasAccess(permissions)).Cast<IConfigurationItem>().ToList();

            var webPageModels = webPageCacheService.GetDistinctWebPageModels(p => p.PresentationPlace == WindowsClientApi.Services.WebPages.Dtos.PresentationPlace.ConfigurationPage);

            // Web pages go after the standard items, ordered by DisplayOrder; orders 3 and 1 give
            // the page with 1 first.
            var webPages = webPageModels
                .OrderBy(w => w.DisplayOrder)
                .Select(webPageProvider)
                .ToList();

            filteredItems.AddRange(webPages);

            // Clear, refill and re-selection happen inside one write lock so readers of the
            // collection never see it half filled.
            ConfigurationItems.SyncLock.Write(() =>
            {
                var prevItem = SelectedItem;

                ConfigurationItems.Clear();
                ConfigurationItems.AddRange(filteredItems);

                // The item chosen here may be a new instance, so the SelectedItem setter can start
                // a navigation.
                SelectedItem = FindSelectedItem(prevItem);
            });
        }

        private void AddWebPagesWhenPermissionNotChanged()
        {
            dispatcherService.BeginDispatchOnUIThread(RefreshWebPages, System.Windows.Threading.DispatcherPriority.ContextIdle); // Note: Timers can be updated on this priority, so it must be lower
        }

        /// <summary>
        /// Picks the item to select after the list changed: the same web page by key, else the same
        /// instance, else Cameras, else the item with the lowest NavigationId; it returns null only
        /// when the list is empty.
        /// </summary>
        private IConfigurationItem FindSelectedItem(IConfigurationItem oldItem)
        {
            IConfigurationItem selectedItem = null;

            if (oldItem != null)
            {
                // Special case for web page configuration: need to match on the web page key, since a web page can be added/removed when server availability changes
                if (oldItem is ComponentWebPageConfigurationViewModel oldWebPageItem)
                {
                    selectedItem = ConfigurationItems
                        .Where(i => i.NavigationId == ConfigureItemId.WebPageConfiguration)
                        .Cast<ComponentWebPageConfigurationViewModel>()
                        .FirstOrDefault(i => i.WebPageKey == oldWebPageItem.WebPageKey);
                }
                else
                {
                    // Both operands are typed as interfaces, so this is a reference comparison and
                    // a rebuilt item of the same kind does not match.
                    selectedItem = ConfigurationItems.FirstOrDefault(c => c == oldItem);
                }
            }

            if (selectedItem == null)
            {
                selectedItem = ConfigurationItems.FirstOrDefault(c => c.NavigationId == ConfigureItemId.Cameras); //If no item selected  pick Cameras
            }

            if (selectedItem == null)
            {
                // Ordering by the enum value makes the fallback independent of list order.
                selectedItem = ConfigurationItems.OrderBy(c => c.NavigationId).FirstOrDefault(); //If no Cameras item is found pick first item
            }

            return selectedItem;
        }

        private void ResetCollectionToEnsureNavigationModeChange()
        {
            ConfigurationItems.SyncLock.Write(() =>
            {
                try
                {
                    isResetting = true;
                    var prevItem = SelectedItem;
                    //Resetting for navigation mode to properly display
                    var tempList = ConfigurationItems.ToList();
                    ConfigurationItems.Clear();
                    ConfigurationItems.AddRange(tempList);
                    SelectedItem = FindSelectedItem(prevItem);
                }
                finally
                {
                    isResetting = false;
                }
            });
        }

        private void RefreshWebPages()
        {
            var oldItem = SelectedItem;

            Log.Debug($"Start refresh web pages");
            // The refresh service changes web page items in the existing list, so the old
            // selection is matched again afterwards, by key for web pages.
            componentWebPageConfigurationItemRefreshService.Refresh(ConfigurationItems);
            SelectedItem = FindSelectedItem(oldItem);
            Log.Debug($"Finished refresh web pages");
        }

        private void GoToConfigurationWebPage(TabInfo info)
        {
            // The saved key and server can point to a page that no longer exists; then the tab
            // keeps its current page.
            if (!webPageCacheService.TryFindWebPage(info.WebPageKey, (ServerId)info.ServerId, out var webPageModel))
            {
                Log.Debug("Open saved tab: WebPageKey {0} does not exist on server: {1}", info.WebPageKey, info.ServerId);
                return;
            }

            var item = ConfigurationItems
                .Where(i => i.NavigationId == ConfigureItemId.WebPageConfiguration)
                .Cast<ComponentWebPageConfigurationViewModel>()
                .FirstOrDefault(i => i.WebPageKey == webPageModel.WebPageKey);
            if (item == null)
            {
                return;
            }

            SelectedItem = item;
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs args)
        {
            // Queued rather than run inline, so the rebuild happens on the UI thread after other
            // pending work.
            dispatcherService.BeginDispatchOnUIThread(UpdateItems, System.Windows.Threading.DispatcherPriority.ContextIdle); // Note: Timers can be updated on this priority, so it must be lower
        }

        private void OnWebPagesChanged(object sender, WebPagesEventArgs e)
        {
            // Only changes that include a configuration-page web page trigger a refresh; other web
            // page changes are ignored.
            if (e.WebPages.Any(webPage => webPage.PresentationPlace == WindowsClientApi.Services.WebPages.Dtos.PresentationPlace.ConfigurationPage))
            {
                Log.Debug($"Dispatch RefreshWebPages");
                dispatcherService.BeginDispatchOnUIThread(RefreshWebPages, System.Windows.Threading.DispatcherPriority.ContextIdle); // Note: Timers can be updated on this priority, so it must be lower
            }
        }
    }
}

/*
 * View model for a tab that shows a component web page, found in the web page cache by its key.
 * The constructor takes the page directly or looks it up from saved TabInfo, and GetTabInfo writes
 * the key and server back for that lookup. While the tab is added it follows cache events:
 * additions and updates refresh its name, status and icon, and removal closes it once no server
 * offers the page. isLoaded records whether a page model has been found, and telemetry goes out
 * when the tab is both loaded and navigated to.
 */
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Telemetering;
using Client.Common.Web;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using CA.Core.Telemetering;

using System;
using System.Linq;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;

namespace Client.ComponentWebTab
{
    public class ComponentWebTabViewModel : TabViewModelBase
    {
        /// <summary>
        /// Tab type value sent with the WebPageOpened telemetry event.
        /// </summary>
        private const string Tab = "Tab";

        private readonly ITabService tabService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IIconCacheService iconCacheService;

        /// <summary>
        /// Becomes true once a page model with this tab's key is found. OnTabRemoved clears it, so
        /// re-adding the tab loads and reports again.
        /// </summary>
        private bool isLoaded;

        public ComponentWebTabViewModel(ITabService tabService,
            IWebPageCacheService webPageCacheService,
            IIconCacheService iconCacheService,
            ComponentWebPageModel componentWebPageModel,
            TabInfo tabInfo,
            Func<ComponentWebPageModel, TabInfo, IComponentWebPageViewModel> webPageViewModelProvider)
            : base(componentWebPageModel?.Title ?? string.Empty, componentWebPageModel?.ProductionStatus ?? default(WindowsClientApi.Common.ProductionStatus))
        {
            this.tabService = tabService;
            this.webPageCacheService = webPageCacheService;
            this.iconCacheService = iconCacheService;
            IconTemplateKey = IconKeys.WebViewIconTemplate;

            // If neither the argument nor the cache yields a page, isLoaded stays false and the
            // web page view model gets a null model; a later cache addition can still mark the tab
            // loaded.
            if (componentWebPageModel != null || TryGetWebpageModel(tabInfo, out componentWebPageModel))
            {
                isLoaded = true;
                UpdateFrom(componentWebPageModel);
            }

            ComponentWebPageViewModel = webPageViewModelProvider(componentWebPageModel, tabInfo);
        }

        public override TabIdentifier Identifier => TabIdentifier.ComponentWebPage;

        /// <summary>
        /// Uses the page's ComponentId unless it is missing or blank, and otherwise the generic
        /// resource name.
        /// </summary>
        public override string TelemetryName => !string.IsNullOrWhiteSpace(ComponentWebPageViewModel.ComponentWebPageModel?.ComponentId) 
            ? ComponentWebPageViewModel.ComponentWebPageModel.ComponentId 
            : UserInteractionTelemetryResources.ComponentWebPage;
        
        public override string HelpTopic => ComponentWebPageViewModel.ComponentWebPageModel?.HelpTopic;

        public override string AutomationId => ComponentWebPageViewModel.ComponentWebPageModel?.AutomationId;

        public IComponentWebPageViewModel ComponentWebPageViewModel { get; }

        public string QueryString
        {
            get => ComponentWebPageViewModel.QueryString;
            set => ComponentWebPageViewModel.QueryString = value;
        }

        public override void OnTabAdded()
        {
            base.OnTabAdded();

            // WebPagesAdded is subscribed before the cache is checked, so a page added between the
            // check and the subscription is not missed.
            iconCacheService.IconsUpdated += OnIconsUpdated;
            webPageCacheService.WebPagesAdded += OnWebPagesAdded;
            TryLoadFromCache();

            webPageCacheService.WebPagesUpdated += OnWebPagesUpdated;
            webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();

            isLoaded = false;

            iconCacheService.IconsUpdated -= OnIconsUpdated;
            webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
            webPageCacheService.WebPagesUpdated -= OnWebPagesUpdated;
            webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // Once loaded, the tab sends telemetry on each navigation; before that, loading sends
            // it if the tab is already navigated to.
            if (isLoaded)
            {
                SendTelemetry();
            }
        }

        public override TabInfo GetTabInfo()
        {
            var tabInfo = base.GetTabInfo();
            tabInfo.WebPageKey = ComponentWebPageViewModel.WebPageKey;
            // Together with WebPageKey, this is the pair that TryGetWebpageModel reads back from
            // TabInfo.
            tabInfo.ServerId = (Guid)ComponentWebPageViewModel.ServerSelectionViewModel.SelectedServerId;
            return tabInfo;
        }

        public void UpdateFrom(ComponentWebPageModel componentWebPage)
        {
            Name = componentWebPage.Title;
            ProductionStatus = componentWebPage.ProductionStatus;
            IconTemplateKey = WebPageHelper.GetIconTemplateKey(componentWebPage.ServerId, componentWebPage.Id);
        }

        private void OnIconsUpdated(object sender, EventArgs e)
        {
            // The icons changed while the key string stayed the same, so the change is raised
            // explicitly for bindings to pick up the new template.
            OnPropertyChanged(nameof(IconTemplateKey));
        }

        private bool TryGetWebpageModel(TabInfo tabInfo, out ComponentWebPageModel componentWebPageModel)
        {
            componentWebPageModel = null;

            // Looks on the saved server first; if the page is absent there, takes the first page
            // with the same key on any server.
            if (!webPageCacheService.TryFindWebPage(tabInfo.WebPageKey, (ServerId)tabInfo.ServerId, out var webPage))
            {
                Log.Debug("Failed to load webpage tab info: WebPageKey {0} is not found on server {1}", tabInfo.WebPageKey, (ServerId)tabInfo.ServerId);
                if (!webPageCacheService.TryFindWebPages(tabInfo.WebPageKey, out var webPageList))
                {
                    Log.Debug("Failed to load webpage tab info: WebPageKey {0} is not found on any server", tabInfo.WebPageKey);
                    return false;
                }

                webPage = webPageList.FirstOrDefault();
            }

            componentWebPageModel = webPage;
            return true;
        }

        private void TryLoadFromCache()
        {
            // Picks the first of the distinct cached models with this key, whatever its server.
            var model = webPageCacheService.GetDistinctWebPageModels(p => p.WebPageKey == ComponentWebPageViewModel.WebPageKey)
                                           .FirstOrDefault();
            if (model == null)
            {
                return;
            }

            // Only the first change to loaded sends telemetry here, and only if the tab is already
            // shown; otherwise OnNavigatedTo sends it.
            if (!isLoaded)
            {
                isLoaded = true;
                if (IsNavigatedTo)
                {
                    SendTelemetry();
                }
            }

            UpdateFrom(model);
        }

        private void OnWebPagesAdded(object sender, WebPagesEventArgs e)
        {
            // Only a page in the event with this tab's key matters, and that event item is used
            // directly instead of a cache lookup.
            var model = e.WebPages.FirstOrDefault(w => w.WebPageKey == ComponentWebPageViewModel.WebPageKey);
            if (model == null)
            {
                return;
            }

            if (!isLoaded)
            {
                isLoaded = true;
                if (IsNavigatedTo)
                {
                    SendTelemetry();
                }
            }

            UpdateFrom(model);
        }

        private void OnWebPagesUpdated(object sender, WebPagesEventArgs e)
        {
            // The updated model is re-read from the cache, not taken from the event, and isLoaded
            // is left unchanged.
            if (e.WebPages.All(wp => wp.WebPageKey != ComponentWebPageViewModel.WebPageKey))
            {
                return;
            }

            var model = webPageCacheService.GetDistinctWebPageModels(p => p.WebPageKey == ComponentWebPageViewModel.WebPageKey)
                                           .FirstOrDefault();
            if (model == null)
            {
                return;
            }

            UpdateFrom(model);
        }

        private void OnWebPagesRemoved(object sender, WebPagesEventArgs e)
        {
            if (e.WebPages.All(wp => wp.WebPageKey != ComponentWebPageViewModel.WebPageKey))
            {
                return;
            }

            // The tab is removed only when no cached model with the key remains, so removal from
            // one server keeps the tab while another server still has the page.
            var model = webPageCacheService.GetDistinctWebPageModels(p => p.WebPageKey == ComponentWebPageViewModel.WebPageKey).FirstOrDefault();
            if (model == null)
            {
                tabService.RemoveTab(this, true);
            }
        }

        private void SendTelemetry()
        {
            // The Url property is the path of the page URI, or null when the model or its URI is
            // missing.
            Telemetry.Event(TelemetryCategory.Configuration, "WebPageOpened", new TelemetryProperties
            {
                { TelemetryProperty.TabType, Tab },
                { TelemetryProperty.WebPageKey, ComponentWebPageViewModel.WebPageKey.ToString() },
                { TelemetryProperty.Url, ComponentWebPageViewModel.ComponentWebPageModel?.WebPageUri?.AbsolutePath }
            });
        }
    }
}

/*
 * Backs a tab that shows one plugin web page. The tab finds its page model either from the
 * constructor or from the cache by the key and server saved in its TabInfo. If no model is found,
 * the tab starts unloaded and waits for a WebPagesAdded event with a matching key. Cache and icon
 * events are subscribed in OnTabAdded and unsubscribed in OnTabRemoved. Updates refresh the tab's
 * name, status and icon. The tab closes itself only when its key is gone from every server.
 * Telemetry is sent on navigation only once the page is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.Telemetering;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Control;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.Telemetering;
using Client.Common.Web;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using WebPagesEventArgs = Client.Common.Cache.WebPagePlugins.WebPagesEventArgs;

namespace Client.PluginWebTab;

public class PluginWebTabViewModel : TabViewModelBase
{
    private const string Tab = "Tab";
    private readonly IWebPageCacheService webPageCacheService;
    private readonly IIconCacheService iconCacheService;
    private readonly ITabService tabService;
    private bool isLoaded;

    /// <summary>
    /// The model may be null, for example when the tab is restored. The base then gets an empty
    /// title and the default status.
    /// </summary>
    public PluginWebTabViewModel(
        ITabService tabService,
        IWebPageCacheService webPageCacheService,
        IIconCacheService iconCacheService,
        PluginWebPageModel pluginWebPageModel,
        TabInfo tabInfo,
        Func<PluginWebPageModel, TabInfo, IPluginWebPageViewModel> webPageViewModelProvider)
        : base(pluginWebPageModel?.Title ?? string.Empty, pluginWebPageModel?.ProductionStatus ?? default)
    {
        this.tabService = tabService;
        this.webPageCacheService = webPageCacheService;
        this.iconCacheService = iconCacheService;
        // The generic web view icon stays in place until a model supplies its own server and page
        // icon key.
        IconTemplateKey = IconKeys.WebViewIconTemplate;

        if (pluginWebPageModel != null || TryGetWebpageModel(tabInfo, out pluginWebPageModel))
        {
            isLoaded = true;
            UpdateFrom(pluginWebPageModel);
        }

        // This runs even when no model was found. In that case the page view model receives null
        // along with the tabInfo.
        PluginWebPageViewModel = webPageViewModelProvider.Invoke(pluginWebPageModel, tabInfo);
    }

    public override TabIdentifier Identifier => TabIdentifier.PluginWebPage;

    public override string TelemetryName
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(PluginWebPageViewModel.PluginWebPageModel?.PluginId))
            {
                return PluginWebPageViewModel.PluginWebPageModel.PluginId;
            }
            return UserInteractionTelemetryResources.PluginWebPage;
        }
    }

    public override string HelpTopic => PluginWebPageViewModel.PluginWebPageModel?.HelpTopic;

    public override string AutomationId => PluginWebPageViewModel.PluginWebPageModel?.AutomationId;

    public IPluginWebPageViewModel PluginWebPageViewModel { get; }

    /// <summary>
    /// WebPagesAdded is only needed while no model has been found. OnTabRemoved detaches all four
    /// handlers whether or not this one was attached.
    /// </summary>
    public override void OnTabAdded()
    {
        base.OnTabAdded();

        iconCacheService.IconsUpdated += OnIconsUpdated;

        if (!isLoaded)
        {
            webPageCacheService.WebPagesAdded += OnWebPagesAdded;
        }

        webPageCacheService.WebPagesUpdated += OnWebPagesUpdated;
        webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
    }

    public override void OnTabRemoved()
    {
        base.OnTabRemoved();

        iconCacheService.IconsUpdated -= OnIconsUpdated;
        webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
        webPageCacheService.WebPagesUpdated -= OnWebPagesUpdated;
        webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
    }

    public override void OnNavigatedTo()
    {
        base.OnNavigatedTo();

        // While the tab is unloaded, telemetry is held back. OnWebPagesAdded sends it later if the
        // tab is still being viewed.
        if (isLoaded)
        {
            SendTelemetry();
        }
    }

    /// <summary>
    /// The key and the selected server are saved so that TryGetWebpageModel can find the same page
    /// when the tab is restored.
    /// </summary>
    public override TabInfo GetTabInfo()
    {
        var tabInfo = base.GetTabInfo();
        tabInfo.WebPageKey = PluginWebPageViewModel.WebPageKey;
        tabInfo.ServerId = (Guid)PluginWebPageViewModel.ServerSelectionViewModel.SelectedServerId;
        return tabInfo;
    }

    public void UpdateFrom(PluginWebPageModel pluginWebPage)
    {
        Name = pluginWebPage.Title;
        ProductionStatus = pluginWebPage.ProductionStatus;
        IconTemplateKey = WebPageHelper.GetIconTemplateKey(pluginWebPage.ServerId, pluginWebPage.Id);
    }

    private void OnIconsUpdated(object sender, EventArgs e)
    {
        OnPropertyChanged(nameof(IconTemplateKey));
    }

    /// <summary>
    /// The exact key and server pair is tried first. If it fails, the first page with that key on
    /// any server is used. The method returns false only when no server has the key.
    /// </summary>
    private bool TryGetWebpageModel(TabInfo tabInfo, out PluginWebPageModel pluginWebPageModel)
    {
        pluginWebPageModel = null;

        if (!webPageCacheService.TryFindWebPage(tabInfo.WebPageKey, (ServerId)tabInfo.ServerId, out var webPage))
        {
            Log.Debug(
                "Failed to load webpage tab info: WebPageKey {0} is not found on server {1}",
                tabInfo.WebPageKey,
                (ServerId)tabInfo.ServerId
            );

            if (!webPageCacheService.TryFindWebPages(tabInfo.WebPageKey, out var pageModels))
            {
                Log.Debug(
                    "Failed to load webpage tab info: WebPageKey {0} is not found on any server",
                    tabInfo.WebPageKey
                );

                return false;
            }

            webPage = pageModels.FirstOrDefault();
        }

        pluginWebPageModel = webPage;
        return true;
    }

    /// <summary>
    /// This handler removes itself once the tab is loaded. It matches by key only, so a page from
    /// any server can load the tab.
    /// </summary>
    private void OnWebPagesAdded(object sender, WebPagesEventArgs e)
    {
        if (isLoaded)
        {
            webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
            return;
        }

        var webPage = e.WebPages.FirstOrDefault(w => w.WebPageKey == PluginWebPageViewModel.WebPageKey);
        if (webPage == null)
        {
            return;
        }

        webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
        isLoaded = true;
        UpdateFrom(webPage);

        if (IsNavigatedTo)
        {
            SendTelemetry();
        }
    }

    private void OnWebPagesUpdated(object sender, WebPagesEventArgs e)
    {
        // Events that do not include this tab's key are ignored.
        if (e.WebPages.All(wp => wp.WebPageKey != PluginWebPageViewModel.WebPageKey))
        {
            return;
        }

        // The shown data comes from the first distinct cached model for the key, which is not
        // always the page in the event.
        var webPage = webPageCacheService.GetDistinctWebPageModels(p => p.WebPageKey == PluginWebPageViewModel.WebPageKey).FirstOrDefault();

        if (webPage == null)
        {
            return;
        }

        UpdateFrom(webPage);
    }

    private void OnWebPagesRemoved(object sender, WebPagesEventArgs e)
    {
        if (e.WebPages.All(wp => wp.WebPageKey != PluginWebPageViewModel.WebPageKey))
        {
            return;
        }

        // Removal from one server keeps the tab open while any server still provides the same key.
        var webPageExistsOnOtherServer = webPageCacheService
            .GetDistinctWebPageModels(p => p.WebPageKey == PluginWebPageViewModel.WebPageKey)
            .FirstOrDefault() != null;

        if (webPageExistsOnOtherServer)
        {
            return;
        }

        tabService.RemoveTab(this);
    }

    private void SendTelemetry()
    {
        var properties = new TelemetryProperties
        {
            { TelemetryProperty.Category, Tab },
            { TelemetryProperty.Id, PluginWebPageViewModel.WebPageKey.ToString() },
            { TelemetryProperty.PluginPage, PluginWebPageViewModel.PluginWebPageModel?.WebPageUri?.AbsolutePath },
        };
        Telemetry.Event(TelemetryCategory.NavigateTo, "WebPageOpened", properties);
    }
}

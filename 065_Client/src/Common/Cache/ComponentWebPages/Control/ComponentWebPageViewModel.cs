/*
 * Drives a browser view that shows a cached component web page through a local proxy endpoint
 * opened for the chosen server. OnLoaded subscribes to server selection, cache and server status
 * events and makes the first navigation. Every navigation path ends in NavigateTo, which closes
 * the previous endpoint, looks the page up for the server, opens a new endpoint and hands its
 * address and key to the request editor before setting the browser address. Flush and server
 * status events only retry navigation until the first success, and OnUnloaded removes the handlers
 * and closes the endpoint.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.LogOn;
using Client.Application.LogOn.Private.Status;
using Client.Application.LogOn.Services;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using Client.Tabs.Settings;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.Cache.ComponentWebPages.Control;

public class ComponentWebPageViewModel : ViewModelBase, IComponentWebPageViewModel
{
    private readonly IDispatcherService dispatcherService;
    private readonly IWebBrowserEndpointService webBrowserEndpointService;
    private readonly IServerStatusService serverStatusService;
    private readonly IWebPageCacheService webPageCacheService;
    private readonly IComponentWebPageRequestEditor componentWebPageRequestEditor;
    private readonly IComponentStatusWatcher componentStatusWatcher;
    /// <summary>
    /// The tab info supplies the page key and starting server before any model has been found.
    /// </summary>
    private readonly TabInfo savedTabInfo;
    /// <summary>
    /// Guid.Empty until an endpoint is opened; Endpoint resolves it through the endpoint service on
    /// each access.
    /// </summary>
    private Guid endpointId;

    public ComponentWebPageViewModel(
        IDispatcherService dispatcherService,
        IWebBrowserEndpointService webBrowserEndpointService,
        IServerStatusService serverStatusService,
        IConfigServerSelectionControlViewModel serverSelectionViewModel,
        IWebPageCacheService webPageCacheService,
        IComponentWebPageRequestEditor componentWebPageRequestEditor,
        IComponentStatusWatcher componentStatusWatcher,
        Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> browserViewModelProvider,
        ComponentWebPageModel componentWebPageModel,
        TabInfo tabInfo,
        BrowserSession session)
    {
        this.dispatcherService = dispatcherService;
        this.webBrowserEndpointService = webBrowserEndpointService;
        this.serverStatusService = serverStatusService;
        this.webPageCacheService = webPageCacheService;
        this.componentWebPageRequestEditor = componentWebPageRequestEditor;
        this.componentStatusWatcher = componentStatusWatcher;

        // The browser receives the same request editor that SetupWebBrowserEndpoint later
        // configures, so only its requests to the proxy endpoint get the headers.
        WebBrowserViewModel = browserViewModelProvider(componentWebPageRequestEditor, BrowserSetup.ForComponentWebPage(WebPermissions.ClipboardRead | WebPermissions.Microphone | WebPermissions.Camera, session));
        ServerSelectionViewModel = serverSelectionViewModel;
        // The server list is limited to servers whose cache holds a page with this WebPageKey.
        ServerSelectionViewModel.HasPermission = HasPermission;

        ComponentWebPageModel = componentWebPageModel;

        savedTabInfo = tabInfo;
    }

    public IWebBrowserViewModel WebBrowserViewModel { get; }

    public ComponentWebPageModel? ComponentWebPageModel { get; private set; }

    /// <summary>
    /// Falls back to the key saved in the tab until a page model has been assigned.
    /// </summary>
    public Guid WebPageKey => ComponentWebPageModel?.WebPageKey ?? savedTabInfo.WebPageKey;

    public bool ShowErrorMessage
    {
        get => Get<bool>();
        set => Set(value);
    }

    public IConfigServerSelectionControlViewModel ServerSelectionViewModel
    {
        get => Get<IConfigServerSelectionControlViewModel>();
        private set => Set(value);
    }

    public string? QueryString { get; set; }

    public string TelemetryName => !string.IsNullOrWhiteSpace(ComponentWebPageModel?.ComponentId) ?
        ComponentWebPageModel?.ComponentId :
        Telemetering.UserInteractionTelemetryResources.ComponentWebPage;

    private CA.Core.WebProxy.ProxyEndpointListener.IProxyEndpoint? Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

    private ServerId InitialServerId => savedTabInfo?.ServerId ?? ServerId.Empty;

    public override void OnLoaded()
    {
        base.OnLoaded();

        ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
        webPageCacheService.FlushPerformed += OnWebPagesFlushPerformed;
        serverStatusService.ServerStatusChanged += OnServerStatusChanged;
        componentStatusWatcher.Start(OnComponentStatusChanged);

        // This guard needs to exist. If we call TrySetSelectedServer on an already selected server, the webpage in the browser view will dissapear
        if (ServerSelectionViewModel.SelectedServerId == InitialServerId || !ServerSelectionViewModel.TrySetSelectedServer(InitialServerId))
        {
            // Otherwise no direct navigation happens here; OnServerSelectionChanged, subscribed
            // above, navigates when the selection change is reported.
            NavigateTo(ServerSelectionViewModel.SelectedServerId);
        }

        // These two subscriptions come after the first navigation attempt.
        webPageCacheService.WebPagesAdded += OnWebPagesAdded;
        webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        webPageCacheService.FlushPerformed -= OnWebPagesFlushPerformed;
        serverStatusService.ServerStatusChanged -= OnServerStatusChanged;

        webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
        webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;

        componentStatusWatcher.Stop();

        webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();
    }

    public void NavigateWithQueryString(string? queryString)
    {
        QueryString = queryString;

        // If no endpoint is open yet, the stored QueryString is applied later by
        // SetupWebBrowserEndpoint.
        if ((endpointId != Guid.Empty) && (Endpoint != null) && (ComponentWebPageModel != null))
        {
            var resource = ComponentWebPageModel.WebPageUri;
            WebBrowserViewModel.Address = Endpoint.Address +
                                          resource.AbsolutePath +
                                          BuildQueryString(resource) +
                                          resource.Fragment;
        }
    }

    private bool HasPermission(TotalUserPermissionsDto permissions)
    {
        return webPageCacheService.TryFindWebPage(WebPageKey, permissions.ServerId, out _);
    }

    private void OnWebPagesAdded(object? sender, WebPagesEventArgs e)
    {
        // Batches that do not contain this page are ignored.
        if (!e.WebPages.Where(w => w.WebPageKey == WebPageKey).Any())
        {
            return;
        }

        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();

            // After the refresh, the tab's starting server is selected again if it has changed.
            if (ServerSelectionViewModel.SelectedServerId != InitialServerId)
            {
                ServerSelectionViewModel.TrySetSelectedServer(InitialServerId);
            }
        });
    }

    private void OnWebPagesRemoved(object? sender, WebPagesEventArgs e)
    {
        if (e.WebPages.FirstOrDefault(w => w.WebPageKey == WebPageKey) is null)
        {
            return;
        }

        // The selection is read before the dispatched refresh, which may change it; navigation is
        // needed only when a removed page belonged to the server that was being shown.
        var selectedServerIdBeforeRefresh = ServerSelectionViewModel.SelectedServerId;

        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();

            if (e.WebPages.Any(p => p.ServerId == selectedServerIdBeforeRefresh))
            {
                NavigateTo(ServerSelectionViewModel.SelectedServerId);
            }
        });
    }

    private void OnServerStatusChanged(object? sender, ServerStatusChangedEventArgs e)
    {
        // Handles only servers that have just left LogOnStarting or Reconnecting, and then waits
        // until no server is in either state and every server's cache is flushed.
        if (!e.ServerStatusChanges.Any(s => (s.PreviousStatusCode == ServerStatusCode.LogOnStarting) || (s.PreviousStatusCode == ServerStatusCode.Reconnecting)))
        {
            return;
        }

        if (!AllServersReady())
        {
            return;
        }

        if (webPageCacheService.IsAllServersFlushed())
        {
            NavigateTo(ServerSelectionViewModel.SelectedServerId);
        }
    }

    private void OnWebPagesFlushPerformed(object? sender, FlushPerformedEventArgs e)
    {
        if (AllServersReady() && webPageCacheService.IsAllServersFlushed())
        {
            NavigateTo(ServerSelectionViewModel.SelectedServerId);
        }
    }

    /// <summary>
    /// Uri.Query keeps its leading '?'. For a page query "?a=1" and QueryString "?b=2", the leading
    /// '?' is stripped, giving "?a=1&amp;b=2"; with no page query the result is "?b=2", and an
    /// empty QueryString returns the page query unchanged.
    /// </summary>
    private string BuildQueryString(Uri webPageUri)
    {
        var webPageUriQuery = webPageUri.Query;
        if (string.IsNullOrEmpty(QueryString))
        {
            return webPageUriQuery;
        }

        var queryString = QueryString.StartsWith('?') ? QueryString.Substring(1) : QueryString;

        return string.IsNullOrEmpty(webPageUriQuery) ? "?" + queryString : webPageUriQuery + "&" + queryString;
    }

    private bool AllServersReady()
    {
        return !serverStatusService.GetAllServerStatuses().Any(serverStatus => serverStatus.Value.StatusCode == ServerStatusCode.LogOnStarting ||
                                                                               serverStatus.Value.StatusCode == ServerStatusCode.Reconnecting);
    }

    private void OnServerSelectionChanged(object? sender, ServerSelectionChangedEventArgs e)
    {
        NavigateTo(e.SelectedServerId);
    }

    private void OnComponentStatusChanged()
    {
        // When the component status changes, navigation is retried only while the browser is not
        // showing loaded content.
        if (WebBrowserViewModel.ShowsLoadedContent)
        {
            return;
        }

        NavigateTo(ServerSelectionViewModel.SelectedServerId);
    }

    private void NavigateTo(ServerId serverId)
    {
        if (SetupWebBrowserEndpoint(serverId))
        {
            // After a successful navigation, flush and status events no longer trigger navigation;
            // later changes come through selection, cache and component status events.
            webPageCacheService.FlushPerformed -= OnWebPagesFlushPerformed;
            serverStatusService.ServerStatusChanged -= OnServerStatusChanged;

            ShowErrorMessage = false;
        }
        else
        {
            ShowErrorMessage = true;
        }
    }

    private bool SetupWebBrowserEndpoint(ServerId serverId)
    {
        // The previous endpoint is closed before the lookup, so a failed lookup leaves no endpoint
        // open.
        webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();

        if (!webPageCacheService.TryFindWebPage(WebPageKey, serverId, out var webPage))
        {
            return false;
        }

        var endpointConfig = new WebBrowserEndpointConfig
        {
            ServerId = serverId,
            Uri = webPage.WebPageUri,
            ComponentId = webPage.ComponentId
        };

        endpointId = webBrowserEndpointService.OpenEndpoint(endpointConfig);
        // Guid.Empty from OpenEndpoint means no endpoint was opened.
        if (endpointId == Guid.Empty)
        {
            return false;
        }

        // The editor takes its host and port from the endpoint address; if that address does not
        // parse, EndpointUri becomes null and PrepareRequest adds no headers.
        componentWebPageRequestEditor.EndpointUri = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute, out var endpointUri) ? endpointUri : null;
        componentWebPageRequestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? default;

        // The address is the endpoint address plus the page's path, merged query and fragment, so
        // the page is loaded through the proxy and not from its original host.
        WebBrowserViewModel.Address = Endpoint?.Address +
                                      webPage.WebPageUri.AbsolutePath +
                                      BuildQueryString(webPage.WebPageUri) +
                                      webPage.WebPageUri.Fragment;
        ComponentWebPageModel = webPage;

        // OnComponentStatusChanged is called for status changes of this server and component until
        // Stop is called in OnUnloaded.
        componentStatusWatcher.Watch(serverId, webPage.ComponentId);

        return true;
    }
}

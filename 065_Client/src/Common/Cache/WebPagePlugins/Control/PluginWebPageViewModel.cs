/*
 * Shows one plugin web page inside an embedded browser for whichever server is selected, routing
 * the browser through a proxy endpoint. OnLoaded subscribes to server selection, web page cache
 * and server status events and attempts a first navigation. Every path ends in NavigateTo, which
 * closes the previous endpoint, finds this page for the server in the cache, opens a new endpoint,
 * points the request editor and browser at it and sets ShowErrorMessage. After a successful
 * navigation the flush and status handlers are detached, so they only retry while the page could
 * not yet be shown. OnUnloaded detaches all handlers.
 */
namespace Client.Common.Cache.WebPagePlugins.Control
{
    using System;
    using System.Linq;

    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;

    using Client.Application.LogOn;
    using Client.Application.LogOn.Services;
    using Client.Common.Cache.WebPagePlugins.Data;
    using Client.Common.Telemetering;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Common.UI.Controls.Web;
    using Client.Common.UI.Controls.Web.LocalStorage;
    using Client.Common.WebProxy;
    using Client.Tabs.Settings;
    using Telvonex.Core.Threading.CrashOnFaulted;

    public class PluginWebPageViewModel : ViewModelBase, IPluginWebPageViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly IServerStatusService serverStatusService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IPluginWebPageRequestEditor pluginWebPageRequestEditor;
        private readonly TabInfo savedTabInfo;

        /// <summary>
        /// Id of the endpoint opened by the last SetupWebBrowserEndpoint; Endpoint looks it up
        /// again on each access.
        /// </summary>
        private Guid endpointId;

        public PluginWebPageViewModel(
            IDispatcherService dispatcherService,
            IWebBrowserEndpointService webBrowserEndpointService,
            IServerStatusService serverStatusService,
            IConfigServerSelectionControlViewModel serverSelectionViewModel,
            IWebPageCacheService webPageCacheService,
            IPluginWebPageRequestEditor pluginWebPageRequestEditor,
            Func<IRequestEditor, LocalStorageSettings, IWebBrowserViewModel> browserViewModelProvider,
            PluginWebPageModel pluginWebPageModel,
            TabInfo tabInfo)

        {
            this.dispatcherService = dispatcherService;
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.serverStatusService = serverStatusService;
            this.webPageCacheService = webPageCacheService;
            this.pluginWebPageRequestEditor = pluginWebPageRequestEditor;

            // The request editor is handed to the browser so the headers it adds reach requests
            // sent to the endpoint opened later.
            WebBrowserViewModel = browserViewModelProvider(
                pluginWebPageRequestEditor,
                new LocalStorageSettings
                {
                    IsSetLanguageEnabled = true,
                    IsSetTelemetryEnabled = true,
                    IsSetMachineNameEnabled = true,
                    IsSetThemeEnabled = true,
                    IsSetDateTimeFormatEnabled = true,
                    IsSetMeasurementSystemEnabled = true
                });

            ServerSelectionViewModel = serverSelectionViewModel;
            // A server is offered for selection only when the cache holds this page key for that
            // server.
            ServerSelectionViewModel.HasPermission =
                HasPermission;

            PluginWebPageModel = pluginWebPageModel;

            savedTabInfo = tabInfo;
        }

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public PluginWebPageModel PluginWebPageModel { get; private set; }

        /// <summary>
        /// Falls back to the key saved in the tab info while no model is set.
        /// </summary>
        public Guid WebPageKey => PluginWebPageModel?.WebPageKey ?? savedTabInfo.WebPageKey;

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

        /// <summary>
        /// Uses the plugin id when it is non-blank, otherwise a generic plugin web page name.
        /// </summary>
        public string TelemetryName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(
                    PluginWebPageModel?.PluginId))
                {
                    return PluginWebPageModel?.PluginId;
                }

                return UserInteractionTelemetryResources.PluginWebPage;
            }
        }

        private CA.Core.WebProxy.ProxyEndpointListener.IProxyEndpoint Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

        /// <summary>
        /// The server saved with the tab, or ServerId.Empty when there is no tab info.
        /// </summary>
        private Telvonex.ClientCommunication.Servers.ServerId InitialServerId =>
            savedTabInfo?.ServerId ?? Telvonex.ClientCommunication.Servers.ServerId.Empty;

        public override void OnLoaded()
        {
            base.OnLoaded();

            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            webPageCacheService.FlushPerformed += OnWebPagesFlushPerformed;
            serverStatusService.ServerStatusChanged += OnServerStatusChanged;
            // Navigates directly when the initial server is already selected or cannot be
            // selected. When TrySetSelectedServer does switch the selection, NavigateTo is not
            // called here and navigation is left to OnServerSelectionChanged, subscribed above.
            if (ServerSelectionViewModel.SelectedServerId == InitialServerId ||
                !ServerSelectionViewModel.TrySetSelectedServer(InitialServerId))
            {
                NavigateTo(ServerSelectionViewModel.SelectedServerId);
            }

            // The cache add and remove handlers stay attached for the whole loaded lifetime,
            // unlike the flush and status handlers.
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
        }

        private bool HasPermission(
            WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto permissions)
        {
            return webPageCacheService.TryFindWebPage(
                WebPageKey,
                permissions.ServerId,
                out PluginWebPageModel _);
        }

        private void OnWebPagesAdded(
            object sender,
            WebPagesEventArgs e)
        {
            // Batches that do not contain this page key are ignored.
            bool containsWhiteListedWebPage = e.WebPages.Where(
                    w => w.WebPageKey == WebPageKey)
                .Any();

            if (!containsWhiteListedWebPage)
            {
                return;
            }

            // At ContextIdle on the UI thread, the server list is refreshed so a newly available
            // server can appear, and then the tab's initial server is selected again.
            dispatcherService.BeginDispatchOnUIThread(
                () =>
                {
                    ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();
                    ServerSelectionViewModel.TrySetSelectedServer(InitialServerId);
                },
                System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void OnWebPagesRemoved(
            object sender,
            WebPagesEventArgs e)
        {
            bool containsPluginActionHeader = e.WebPages.FirstOrDefault(
                    w => w.WebPageKey == WebPageKey) !=
                null;
            if (!containsPluginActionHeader)
            {
                return;
            }

            // The selection is read before dispatching because the refresh may change it.
            // Navigation is redone only when a removed page belonged to the server selected
            // beforehand: with server A selected, removing only B's page leaves the browser as it
            // is.
            Telvonex.ClientCommunication.Servers.ServerId selectedServerIdBeforeRefresh =
                ServerSelectionViewModel.SelectedServerId;

            dispatcherService.BeginDispatchOnUIThread(
                () =>
                {
                    ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();

                    if (e.WebPages.Any(p => p.ServerId == selectedServerIdBeforeRefresh))
                    {
                        NavigateTo(ServerSelectionViewModel.SelectedServerId);
                    }
                },
                System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void OnServerStatusChanged(
            object sender,
            ServerStatusChangedEventArgs e)
        {
            // Retries navigation when some server has just left LogOnStarting or Reconnecting, no
            // server is still in either state, and every server's cache has been flushed.
            if (e.ServerStatusChanges.Any(
                    s => s.PreviousStatusCode == ServerStatusCode.LogOnStarting ||
                         s.PreviousStatusCode == ServerStatusCode.Reconnecting) &&
                AllServersReady() &&
                webPageCacheService.IsAllServersFlushed())
            {
                NavigateTo(ServerSelectionViewModel.SelectedServerId);
            }
        }

        private void OnWebPagesFlushPerformed(
            object sender,
            FlushPerformedEventArgs e)
        {
            // Same readiness condition as the status handler, checked after each cache flush.
            if (AllServersReady() &&
                webPageCacheService.IsAllServersFlushed())
            {
                NavigateTo(ServerSelectionViewModel.SelectedServerId);
            }
        }

        private bool AllServersReady()
        {
            // True when no server is logging on or reconnecting, including when no statuses are
            // known.
            return !serverStatusService.GetAllServerStatuses().Any(
                serverStatus => serverStatus.Value.StatusCode == ServerStatusCode.LogOnStarting ||
                                serverStatus.Value.StatusCode == ServerStatusCode.Reconnecting);
        }

        private void OnServerSelectionChanged(
            object sender,
            ServerSelectionChangedEventArgs e)
        {
            NavigateTo(e.SelectedServerId);
        }

        private void NavigateTo(Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            bool webBrowserEndpointSetup = SetupWebBrowserEndpoint(
                serverId);

            // Detaching the flush and status handlers on success stops later flushes or reconnects
            // from reloading the page. After a failure they stay attached, so a later flush or
            // status change tries again.
            if (webBrowserEndpointSetup)
            {
                webPageCacheService.FlushPerformed -= OnWebPagesFlushPerformed;
                serverStatusService.ServerStatusChanged -= OnServerStatusChanged;

                ShowErrorMessage = false;
            }
            else
            {
                ShowErrorMessage = true;
            }
        }

        private bool SetupWebBrowserEndpoint(
            Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            // The previous endpoint is closed first, without awaiting, even when the lookup or
            // opening below then fails.
            webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();

            // No page for this key on the server means failure and an error message.
            if (!webPageCacheService.TryFindWebPage(
                    WebPageKey,
                    serverId,
                    out PluginWebPageModel pluginWebPageModel))
            {
                return false;
            }

            WebBrowserEndpointConfig webBrowserEndpointConfig = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                Uri = pluginWebPageModel.WebPageUri,
                ComponentId = pluginWebPageModel.PluginId
            };

            endpointId = webBrowserEndpointService.OpenEndpoint(
                webBrowserEndpointConfig);

            // Guid.Empty from OpenEndpoint signals that no endpoint could be opened.
            if (endpointId == Guid.Empty)
            {
                return false;
            }

            // A missing or unparsable address leaves EndpointUri null, in which case the request
            // editor adds no headers.
            pluginWebPageRequestEditor.EndpointUri = Uri.TryCreate(
                Endpoint?.Address,
                UriKind.RelativeOrAbsolute,
                out Uri endpointUri)
                ? endpointUri
                : null;

            pluginWebPageRequestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? Guid.Empty;

            WebBrowserViewModel.Address =
                Endpoint?.Address + pluginWebPageModel.WebPageUri.AbsolutePath + pluginWebPageModel.WebPageUri.Query + pluginWebPageModel.WebPageUri.Fragment;

            // The model is replaced only after a successful setup, so WebPageKey and TelemetryName
            // keep the last shown page on failure.
            PluginWebPageModel = pluginWebPageModel;

            return true;
        }
    }
}

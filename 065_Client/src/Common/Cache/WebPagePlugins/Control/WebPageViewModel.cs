/*
 * Shows one plugin web page in an embedded browser for the server picked in a server-selection
 * control. Each navigation closes the previous proxy endpoint, looks up the page in the cache for
 * the chosen server, opens a new endpoint, and points both the browser and the request editor at
 * it. If any step fails, the error message is shown instead. Cache add and remove events for this
 * page key refresh the server control on the UI thread. These events are only handled between
 * OnLoaded and OnUnloaded.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.WebProxy.ProxyEndpointListener;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using System.Windows.Threading;
using System.Linq;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Common.Cache.ComponentWebPages;

namespace Client.Common.Cache.WebPagePlugins.Control
{
    public class WebPageViewModel : ViewModelBase, IWebPageViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IWebPageRequestEditor webPageRequestEditor;
        private readonly WebPageModel webPageModel;
        
        public WebPageViewModel(
            IDispatcherService dispatcherService,
            IWebBrowserEndpointService webBrowserEndpointService,
            IConfigServerSelectionControlViewModel serverSelectionViewModel,
            IWebPageCacheService webPageCacheService,
            WebPageModel webPageModel,
            IWebPageRequestEditor webPageRequestEditor,
            Func<IRequestEditor, IWebBrowserViewModel> browserViewModelProvider)
        {
            this.dispatcherService = dispatcherService;
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.webPageCacheService = webPageCacheService;
            this.webPageModel = webPageModel;
            this.webPageRequestEditor = webPageRequestEditor;

            // The browser gets the same request editor instance that SetupWebBrowserEndpoint
            // configures later, so the headers follow whichever endpoint is current.
            WebBrowserViewModel = browserViewModelProvider(webPageRequestEditor);
            WebBrowserViewModel.IsSetThemeEnabled = true;
            WebBrowserViewModel.IsSetLanguageEnabled = true;
            WebBrowserViewModel.IsSetMachineNameEnabled = true;

            ServerSelectionViewModel = serverSelectionViewModel;
            ServerSelectionViewModel.HasPermission = HasPermission;
        }

        public IWebBrowserViewModel WebBrowserViewModel { get; }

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

        private IProxyEndpoint Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

        public override void OnLoaded()
        {
            base.OnLoaded();
            webPageCacheService.WebPagesAdded += OnWebPagesAdded;
            webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            // Handles the selection already present at load time; later changes come through
            // OnServerSelectionChanged.
            NavigateTo(ServerSelectionViewModel.SelectedServerId);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
            webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        }

        /// <summary>
        /// A server counts as permitted only if the cache holds this page key for the server id
        /// carried in the DTO. No other field of the permissions is read.
        /// </summary>
        private bool HasPermission(TotalUserPermissionsDto permissions)
        {
            return webPageCacheService.TryFindWebPage(webPageModel.WebPageKey,
                                                      (ServerId)((Dto)permissions).ServerId,
                                                      out _);
        }

        private void OnWebPagesAdded(object sender, WebPagesEventArgs e)
        {
            if (!e.WebPages.Any(p => p.WebPageKey == webPageModel.WebPageKey)) // if we did not add the web page, then return
            {
                return;
            }
            // Runs on the UI thread at ContextIdle priority, after higher-priority dispatcher
            // work.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();
            }, DispatcherPriority.ContextIdle);
        }

        private void OnWebPagesRemoved(object sender, WebPagesEventArgs e)
        {
            if (!e.WebPages.Any(p => p.WebPageKey == webPageModel.WebPageKey)) // if we did not remove the web page, then return
            {
                return;
            }
            // Captured before the deferred refresh, because the refresh may change
            // SelectedServerId while the lambda needs the server that was showing.
            var selectedServerIdBeforeRefresh = ServerSelectionViewModel.SelectedServerId;
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();
                // Navigates again only if the page was removed from the server that was showing.
                // For example, a removal for server 2 while server 5 is shown leaves the browser
                // alone. The navigation uses the selection as it stands after the refresh.
                if (e.WebPages.Any(p => p.ServerId == selectedServerIdBeforeRefresh))
                {
                    NavigateTo(ServerSelectionViewModel.SelectedServerId);
                }
            }, DispatcherPriority.ContextIdle);
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            NavigateTo(e.SelectedServerId);
        }

        private void NavigateTo(ServerId serverId)
        {
            // The error message is visible exactly when setup failed, and a successful navigation
            // hides it.
            ShowErrorMessage = !SetupWebBrowserEndpoint(serverId);
        }

        /// <summary>
        /// Guid.Empty at first and after a failed open. It keeps its old value when the page lookup
        /// fails.
        /// </summary>
        private Guid endpointId;
        private bool SetupWebBrowserEndpoint(ServerId serverId)
        {
            // Closes the previous endpoint first, so it is closed whether or not the new setup
            // succeeds.
            webBrowserEndpointService.CloseEndpoint(Endpoint);

            if (!webPageCacheService.TryFindWebPage(webPageModel.WebPageKey, serverId, out var webPage))
            {
                return false;
            }
            var config = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                Uri = webPage.WebPageUri,
                PluginId = webPageModel.PluginId
            };
            endpointId = webBrowserEndpointService.OpenEndpoint(config);
            if (endpointId == Guid.Empty)
            {
                return false;
            }

            // An address that does not parse leaves BrowserEndpointUri null, so the request editor
            // adds no headers.
            webPageRequestEditor.BrowserEndpointUri = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute,
                                                                out var endpointUri)
                                                              ? endpointUri
                                                              : null;
            webPageRequestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? default(Guid);
            WebBrowserViewModel.Address = Endpoint?.Address + webPage.WebPageUri.AbsolutePath + webPage.WebPageUri.Fragment;
            return true;
        }
    }
}

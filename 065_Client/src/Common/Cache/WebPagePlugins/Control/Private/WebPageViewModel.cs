/*
 * Displays a cached web page for the server picked in a server selection control, through a proxy
 * endpoint held by endpointId. Loading subscribes to cache add/remove events and selection
 * changes, then navigates to the server selected at that moment; unloading detaches the same
 * handlers. Each navigation closes the current endpoint, looks up this page for the target server
 * in the cache, opens a new endpoint, and points the browser view model at it. If any step fails,
 * ShowErrorMessage is set instead. The selection control only offers servers for which the cache
 * holds this page.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.WebProxy.ProxyEndpointListener;
using Client.Common.Cache.WebPagePlugins.Data;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.WebProxy;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Common.Cache.ComponentWebPages;

namespace Client.Common.Cache.WebPagePlugins.Control.Private
{
    public class WebPageViewModel : ViewModelBase, IWebPageViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly WebPageModel               webPageModel;
        private          Guid                       endpointId;

        public WebPageViewModel(IDispatcherService dispatcherService, Client.Common.UI.Controls.Web.IWebBrowserViewModel webBrowserViewModel, IWebBrowserEndpointService webBrowserEndpointService, IConfigServerSelectionControlViewModel serverSelectionViewModel, IWebPageCacheService webPageCacheService, WebPageModel webPageModel)
        {
            this.dispatcherService = dispatcherService;
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.webPageCacheService = webPageCacheService;
            this.webPageModel = webPageModel;
            WebBrowserViewModel = webBrowserViewModel;
            WebBrowserViewModel.IsSetThemeEnabled = true;
            WebBrowserViewModel.IsSetLanguageEnabled = true;
            WebBrowserViewModel.IsSetMachineNameEnabled = true;
            ServerSelectionViewModel = serverSelectionViewModel;
            // The selection control asks this delegate per server, so only servers whose cache
            // holds this page key count as permitted.
            ServerSelectionViewModel.HasPermission = HasPermission;
        }

        public Client.Common.UI.Controls.Web.IWebBrowserViewModel WebBrowserViewModel { get; }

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
        /// Resolved on every access rather than stored, so it always reflects the current
        /// endpointId; before the first successful open, that id is Guid.Empty.
        /// </summary>
        private IProxyEndpoint Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

        public override void OnLoaded()
        {
            base.OnLoaded();
            webPageCacheService.WebPagesAdded += OnWebPagesAdded;
            webPageCacheService.WebPagesRemoved += OnWebPagesRemoved;
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;

            NavigateTo(ServerSelectionViewModel.SelectedServerId);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            webPageCacheService.WebPagesAdded -= OnWebPagesAdded;
            webPageCacheService.WebPagesRemoved -= OnWebPagesRemoved;
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        }

        private bool HasPermission(TotalUserPermissionsDto permissions)
        {
            return webPageCacheService.TryFindWebPage(webPageModel.WebPageKey, (ServerId)permissions.ServerId, out _);
        }

        private void OnWebPagesAdded(object sender, WebPagesEventArgs e)
        {
            // Cache batches that do not contain this page key are ignored.
            if (e.WebPages.All(p => p.WebPageKey != webPageModel.WebPageKey))
            {
                return;
            }

            // Only visibility and selection are refreshed here; the page currently shown is left
            // as it is.
            dispatcherService.BeginDispatchOnUIThread(() => { ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection(); }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void OnWebPagesRemoved(object sender, WebPagesEventArgs e)
        {
            if (e.WebPages.All(p => p.WebPageKey != webPageModel.WebPageKey))
            {
                return;
            }

            // Captured before dispatching, because the refresh inside the lambda may change the
            // selection and the check below needs the server that was being shown.
            var selectedServerIdBeforeRefresh = ServerSelectionViewModel.SelectedServerId;

            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                ServerSelectionViewModel.RefreshControlVisibilityAndUpdateServerSelection();

                // Re-navigate only if a removed page belonged to the server being shown. For
                // example, if server A is shown and only B's page is removed, nothing reloads.
                if (e.WebPages.Any(p => p.ServerId == selectedServerIdBeforeRefresh))
                {
                    NavigateTo(ServerSelectionViewModel.SelectedServerId);
                }
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            NavigateTo(e.SelectedServerId);
        }

        private void NavigateTo(ServerId serverId)
        {
            // A failed setup turns the error message on; a successful one clears it.
            ShowErrorMessage = !SetupWebBrowserEndpoint(serverId);
        }

        private bool SetupWebBrowserEndpoint(ServerId serverId)
        {
            // The old endpoint is closed before the lookup, so a server without this page does not
            // keep showing the previous server's page.
            webBrowserEndpointService.CloseEndpoint(Endpoint);

            if (!webPageCacheService.TryFindWebPage(webPageModel.WebPageKey, serverId, out var cacheWebPageModel))
            {
                return false;
            }

            var endpointConfig = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                Uri      = cacheWebPageModel.WebPageUri,
                PluginId = webPageModel.PluginId
            };

            endpointId = webBrowserEndpointService.OpenEndpoint(endpointConfig);

            // An empty id is how OpenEndpoint reports that no endpoint was opened.
            if (endpointId == Guid.Empty)
            {
                return false;
            }

            // BaseHost becomes null when the endpoint address cannot be parsed as a URI.
            WebBrowserViewModel.BaseHost = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute, out var endpointUri) ? endpointUri : null;
            WebBrowserViewModel.Address = Endpoint?.Address + cacheWebPageModel.WebPageUri.AbsolutePath + cacheWebPageModel.WebPageUri.Fragment;
            WebBrowserViewModel.AuthorizationKey = Endpoint?.AuthorizationKey ?? Guid.Empty;
            return true;
        }
    }
}

/*
 * Shows a component web page in an embedded browser by routing it through a local proxy endpoint.
 * Navigate reads the web page id and URI from the view frame. SetupWebBrowserEndpoint then closes
 * the previous endpoint and opens a new one with the server, the URI and the component id from the
 * web page cache. It gives the endpoint address and authorization key to the request editor and
 * points the browser at the endpoint. endpointId is the shared state, and OnUnloaded closes the
 * endpoint it names.
 */
using System;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using CA.Core.WebProxy.ProxyEndpointListener;

namespace Client.Views.Web
{
    public class ComponentWebViewModel : WebViewModelBase
    {
        #region Fields

        private readonly IWebPageCacheService webPageCacheService;
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly IComponentWebPageRequestEditor componentWebPageRequestEditor;
        private Guid endpointId;

        #endregion

        #region Init

        /// <summary>
        /// The browser view model is built in the base call from the request editor and a setup
        /// allowing microphone use. The same editor is kept so it can receive endpoint data later.
        /// </summary>
        public ComponentWebViewModel(Data.LayoutItem layoutItem, ViewBase parent, Guid tabId, IWebPageCacheService webPageCacheService, IWebBrowserEndpointService webBrowserEndpointService, IComponentWebPageRequestEditor componentWebPageRequestEditor, Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> webBrowserViewModelProvider)
            : base(layoutItem, parent, tabId, webBrowserViewModelProvider(componentWebPageRequestEditor, BrowserSetup.ForComponentWebPage(WebPermissions.Microphone)))
        {
            this.webPageCacheService = webPageCacheService;
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.componentWebPageRequestEditor = componentWebPageRequestEditor;
        }

        #endregion

        #region Properties / Commands

        /// <summary>
        /// Looked up from endpointId on every access instead of being cached.
        /// </summary>
        private IProxyEndpoint Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

        #endregion

        #region Base methods

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // The close is started without waiting for it to finish.
            webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();
        }

        #endregion

        #region Methods

        protected override void Navigate()
        {
            // Only pages that have a web page id can be routed. Without one, a warning is logged
            // and the browser is not pointed anywhere new.
            var webPageId = ViewFrame?.WebPageId;
            if (webPageId is null)
            {
                Log.Warn($"{ViewFrame} does not have a WebPageId. Every web page related to a component should have one.");
                return;
            }

            // new Uri throws for a string that is not a valid absolute URI.
            SetupWebBrowserEndpoint(webPageId.Value, ViewFrame.ServerId, new Uri(ViewFrame.Uri));
        }

        private void SetupWebBrowserEndpoint(int webPageId, ServerId serverId, Uri uri)
        {
            // The previous endpoint is closed first, so repeated navigation keeps only one
            // endpoint in use.
            webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();

            if (ViewFrame is null)
                return;

            // The lookup result is ignored. On a miss pageModel is null, so ComponentId is null
            // too.
            webPageCacheService.TryFindWebPage(webPageId, serverId, out var pageModel);

            var config = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                Uri = uri,
                ComponentId = pageModel?.ComponentId
            };

            endpointId = webBrowserEndpointService.OpenEndpoint(config);
            // If the returned id equals Guid.Empty, setup stops and the editor and browser address
            // stay as they were.
            if (endpointId == Guid.Empty)
                return;

            var address = Endpoint?.Address;
            if (string.IsNullOrEmpty(address))
                return;

            componentWebPageRequestEditor.EndpointUri = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute, out var endpointUri) ? endpointUri : null;
            componentWebPageRequestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? Guid.Empty;
            // Only the original path, query and fragment are kept, and the scheme and host are
            // replaced by the endpoint address. A page at path /app with query ?x=1 becomes the
            // endpoint address followed by /app?x=1.
            WebBrowserViewModel.Address = address + uri.AbsolutePath + uri.Query + uri.Fragment;
        }

        #endregion

    }
}

/*
 * Hosts a web browser for a layout tab, based on the tab's frame: its URI and, optionally, a web
 * page id and a server. A frame without a page id is browsed directly with no proxy endpoint. A
 * frame with a page id gets a proxy endpoint for its server, and the browser and request editor
 * are pointed at it. Navigation runs on load, when the layout item's frame is replaced, and when
 * the frame's Uri or WebPageId changes while the browser is away from that URI.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.WebPagePlugins;
using Client.Common.Cache.WebPagePlugins.Control;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using Client.Views.Data;

namespace Client.Views.Web
{
    public class WebViewModel : ViewBase
    {
        private readonly IWebBrowserEndpointService webBrowserEndpointService;
        private readonly IWebPageCacheService webPageCacheService;
        private readonly IWebPageRequestEditor webPageRequestEditor;
        
        public WebViewModel(
            LayoutItem layoutItem, 
            ViewBase parent, 
            Guid tabId,
            IWebBrowserEndpointService webBrowserEndpointService, 
            IWebPageCacheService webPageCacheService,
            IWebPageRequestEditor webPageRequestEditor,
            Func<IRequestEditor, IWebBrowserViewModel> browserViewModelProvider) : base(layoutItem, parent, tabId)
        {
            this.webBrowserEndpointService = webBrowserEndpointService;
            this.webPageCacheService = webPageCacheService;
            this.webPageRequestEditor = webPageRequestEditor;

            WebBrowserViewModel = browserViewModelProvider(webPageRequestEditor);
            WebBrowserViewModel.IsSetThemeEnabled = true;
            WebBrowserViewModel.IsSetLanguageEnabled = true;

            NavigateHomeCommand = new RelayCommand(NavigateHome, CanNavigateHome);

            IsNavigationStop = true;

            // A direct-URI frame gets its address at construction. A page-id frame waits until
            // OnLoaded, because only Navigate sets up endpoints.
            if (ViewFrame == null || !ViewFrame.WebPageId.HasValue)
            {
                WebBrowserViewModel.Address = ViewFrame?.Uri;
            }
        }

        public WebpageViewFrame ViewFrame => LayoutItem?.ViewFrame as WebpageViewFrame;

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public bool IsShowingDraggingGrid
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand NavigateHomeCommand { get; }

        private CA.Core.WebProxy.ProxyEndpointListener.IProxyEndpoint Endpoint => webBrowserEndpointService.GetEndpoint(endpointId);

        public override void OnLoaded()
        {
            base.OnLoaded();

            Navigate();

            LayoutItem.PropertyChanged += LayoutItemOnPropertyChanged;
            SubscribeViewFrame();
        }

        private ViewFrame subscribedFrame;

        /// <summary>
        /// Moves the PropertyChanged handler from the previously stored frame to the current one.
        /// Keeping subscribedFrame lets the old frame be detached even after LayoutItem.ViewFrame
        /// has already been replaced.
        /// </summary>
        private void SubscribeViewFrame()
        {
            UnsubscribeViewFrame();
            subscribedFrame = LayoutItem?.ViewFrame;
            if (subscribedFrame != null)
            {
                subscribedFrame.PropertyChanged += ViewFramePropertyChanged;
            }
        }

        private void UnsubscribeViewFrame()
        {
            if (subscribedFrame != null)
            {
                subscribedFrame.PropertyChanged -= ViewFramePropertyChanged;
                subscribedFrame = null;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            if (LayoutItem == null)
            {
                return;
            }

            LayoutItem.PropertyChanged -= LayoutItemOnPropertyChanged;
            UnsubscribeViewFrame();
        }

        private Guid endpointId;
        private void SetupWebBrowserEndpoint(int webPageId, Telvonex.ClientCommunication.Servers.ServerId serverId, Uri uri)
        {
            // The close of the previous endpoint is started but not awaited, so the new endpoint
            // may be opened before it finishes.
            webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();

            if (ViewFrame == null)
            {
                return;
            }

            // If no cached page matches, webPageModel stays null and ComponentId is null, but an
            // endpoint is still requested.
            webPageCacheService.TryFindWebPage(webPageId, serverId, out var webPageModel);
            var config = new WebBrowserEndpointConfig
            {
                ServerId = serverId,
                Uri = uri,
                ComponentId = webPageModel?.PluginId
            };
            endpointId = webBrowserEndpointService.OpenEndpoint(config);
            if (endpointId == Guid.Empty)
            {
                return;
            }

            var endpointAddress = Endpoint?.Address;
            // With no address, the browser and the request editor keep their previous values.
            if (string.IsNullOrEmpty(endpointAddress))
            {
                return;
            }

            webPageRequestEditor.BrowserEndpointUri = Uri.TryCreate(Endpoint?.Address, UriKind.RelativeOrAbsolute, out var endpointUri) ? endpointUri : null;
            webPageRequestEditor.AuthorizationKey = Endpoint?.AuthorizationKey ?? default(Guid);
            WebBrowserViewModel.Address = endpointAddress + uri.AbsolutePath + uri.Query + uri.Fragment;
        }

        private bool CanNavigateHome()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(WebBrowserViewModel.Address) || ViewFrame == null)
                {
                    return false;
                }
                // Can throw UriFormatException on a relative or malformed address; such an
                // address is treated as not navigable.
                var currentUri = new Uri(WebBrowserViewModel.Address);
                var uri = new Uri(ViewFrame.Uri);
                // Enabled only when path, query or normalized host differ, compared
                // case-insensitively. Scheme, port and fragment are ignored.
                return Uri.Compare(currentUri, uri, UriComponents.Path | UriComponents.Query | UriComponents.NormalizedHost,
                           UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) != 0;
            }
            catch (ObjectDisposedException)
            {
                // A disposed browser counts as not navigable.
                return false;
            }
            catch (UriFormatException)
            {
                return false;
            }
        }

        private void NavigateHome()
        {
            try
            {
                Navigate();
            }
            catch(UriFormatException e)
            {
                // In the page-id branch, new Uri(ViewFrame.Uri) throws for a malformed frame URI;
                // here that is logged as a warning.
                Log.Warn("Trying to navigate to a malformed URI {0}: {1}", ViewFrame?.Uri, e);
            }
        }
        
        private void Navigate()
        {
            if (ViewFrame == null || !ViewFrame.WebPageId.HasValue)
            {
                // Switching to direct browsing closes any endpoint left over from a page-id frame.
                webBrowserEndpointService.CloseEndpointAsync(Endpoint).CrashOnFaulted();
                try
                {
                    WebBrowserViewModel.Address = ViewFrame?.Uri;
                    // Makes WPF query CanExecute again, so the home command's enabled state
                    // follows the new address.
                    CommandManager.InvalidateRequerySuggested();
                }
                catch (Exception e)
                {
                    Log.Error("Could not navigate to the URI, {0}" + e);
                }
            }
            else
            {
                SetupWebBrowserEndpoint(ViewFrame.WebPageId.Value, ViewFrame.ServerId, new Uri(ViewFrame.Uri));
            }
        }

        private void LayoutItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LayoutItem.ViewFrame))
            {
                // Runs before the null check below, so a frame replaced by null still has its old
                // handler detached.
                SubscribeViewFrame();
            }
            if (e.PropertyName != nameof(LayoutItem.ViewFrame) || LayoutItem?.ViewFrame == null)
            {
                return;
            }

            Navigate();
        }

        private void ViewFramePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores changes to other properties. It also ignores a Uri or WebPageId change while
            // the address already matches the frame in path, query and host, or while there is no
            // address.
            if ((e.PropertyName != nameof(ViewFrame.Uri) && e.PropertyName != nameof(ViewFrame.WebPageId)) ||
                !CanNavigateHome())
            {
                return;
            }

            NavigateHome();
        }
    }
}

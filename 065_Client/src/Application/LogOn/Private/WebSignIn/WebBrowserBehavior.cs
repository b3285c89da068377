/*
 * Ties a Chromium browser's lifetime to a panel. When the panel loads inside a window, a
 * ChromiumWebBrowser is created with the resolved request and download handlers, given the current
 * Address and added as a child. When the panel unloads, the browser is unhooked, disposed and
 * cleared, so the next load builds a new one. The Address dependency property forwards later
 * changes to the live browser, and each loading state change moves keyboard focus into it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using CefSharp;
using CefSharp.Wpf;
using Client.Views.Web;
using Client.Common.UI.Controls.Web.Private.Handlers;

namespace Client.Application.LogOn.Private.WebSignIn
{
    internal class WebBrowserBehavior : BehaviorBase<Panel>
    {
        public static readonly DependencyProperty WebBrowserProperty =
            DependencyProperty.Register("WebBrowser", typeof(ChromiumWebBrowser), typeof(WebBrowserBehavior));

        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register("Address", typeof(string), typeof(WebBrowserBehavior),
                new PropertyMetadata(OnAddressChanged));

        private readonly ICustomRequesthandler requestHandler;
        private readonly ICustomDownloadhandler downloadHandler;

        public WebBrowserBehavior()
        {
            // The handlers are resolved once per behavior and are reused for every browser this
            // behavior creates.
            requestHandler = ServiceResolver.Resolve<ICustomRequesthandler>();
            downloadHandler = ServiceResolver.Resolve<ICustomDownloadhandler>();
        }

        public ChromiumWebBrowser WebBrowser
        {
            get => (ChromiumWebBrowser) GetValue(WebBrowserProperty);
            set => SetValue(WebBrowserProperty, value);
        }

        public string Address
        {
            get => (string) GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;

            // Covers attaching to a panel that is already loaded, where Loaded will not fire
            // again.
            if (AssociatedObject.IsLoaded)
                OnLoaded(this, new RoutedEventArgs());
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // There is nothing to release if no browser was created, for example when the panel
            // was never inside a window.
            if (WebBrowser == null)
                return;

            WebBrowser.LoadError -= OnLoadError;
            WebBrowser.LoadingStateChanged -= OnLoadingStateChanged;
            WebBrowser?.Dispose();
            // Clearing the property lets OnLoaded build a new browser on the next Loaded.
            WebBrowser = null;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Prevents a second browser when Loaded fires again while one still exists.
            if (WebBrowser != null)
                return;

            Window window = Window.GetWindow(AssociatedObject);
            // Without a window there is no owner for the request handler, so creation waits for a
            // later Loaded.
            if (window == null)
                return;

            requestHandler.Owner = window;

            WebBrowser = new ChromiumWebBrowser
            {
                SnapsToDevicePixels = true,
                RequestHandler = requestHandler,
                DownloadHandler = downloadHandler,
                AllowDrop = true,
                BrowserSettings = new BrowserSettings
                {
                    FileAccessFromFileUrls = CefState.Enabled,
                    Javascript = CefState.Enabled,
                    JavascriptAccessClipboard = CefState.Enabled,
                    JavascriptDomPaste = CefState.Enabled,
                    UniversalAccessFromFileUrls = CefState.Enabled,
                    WebGl = CefState.Enabled,
                    JavascriptCloseWindows = CefState.Enabled,
                    JavascriptOpenWindows = CefState.Enabled
                }
            };

            WebBrowser.LoadError += OnLoadError;
            WebBrowser.LoadingStateChanged += OnLoadingStateChanged;

            // Applies an Address that was set before the browser existed, because OnAddressChanged
            // only reaches a live browser.
            if (Address != null)
                WebBrowser.Address = Address;

            AssociatedObject.Children.Add(WebBrowser);
        }

        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Queued on the dispatcher because the event may arrive off the UI thread; the
            // null-conditional covers a behavior that has no dispatcher.
            Dispatcher?.BeginInvoke(new Action(SetFocusOnWebbrowser));
        }

        private void SetFocusOnWebbrowser()
        {
            WebBrowser?.Focus();
        }

        private static void OnAddressChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Log.Info("Address changed to: {0}", e.NewValue);
            // Null or non-string values are ignored, so clearing Address leaves the browser on its
            // current page.
            if (e.NewValue is string newUri)
            {
                WebBrowserBehavior behavior = (WebBrowserBehavior)sender;
                try
                {
                    if (behavior.WebBrowser != null)
                        behavior.WebBrowser.Address = newUri;
                }
                catch (ObjectDisposedException)
                {
                    // It has been already disposed. Ignore this error
                }
                catch (COMException)
                {
                    // Ignore if the chromium service has not been started yet.
                }
            }
        }
        private static void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            Log.Info("WebBrowser load error: ({0}) {1}", e.ErrorCode, e.ErrorText);
        }
    }
}

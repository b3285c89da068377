/*
 * Routes WebView2 new-window and window-close requests for a browser control. A new-window request
 * takes one of three paths. Cross-host http/https targets open in the default browser through the
 * process service. Requests made while embedding is off, or for the iframe popup page, get a
 * separate hardened WebView2 window. All other requests go to OnPopupOpened subscribers for
 * embedding. The hardened path holds a deferral, builds the popup on the UI dispatcher, applies
 * the security settings and assigns it as the new window before completing the deferral.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Common.UI.Controls.Web.Private.Handlers
{
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.Wpf;
    using CA.Core.Processes;
    using Telvonex.Core.Logging;

    public class CustomLifeSpanHandler : ICustomLifeSpanHandler
    {
        /// <summary>
        /// Requests whose URI ends with this name take the hardened-window path even while
        /// embedding is on.
        /// </summary>
        private const string IframePopupFileName = "iframePopup.html";
        /// <summary>
        /// Only these schemes, compared case-insensitively, can be sent to the external browser; a
        /// mailto: target, for example, is never opened externally.
        /// </summary>
        private static readonly HashSet<string> AllowedExternalSchemes = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "http", "https" };
        private readonly IProcessService processService;
        private readonly IWebView2SecuritySettings securitySettings;
        private readonly IWebPopupWindowService popupWindowService;

        /// <summary>
        /// Defaults to true, so popups are embedded unless a caller turns this off.
        /// </summary>
        public bool IsEmbeddingPopups { get; set; } = true;

        public CustomLifeSpanHandler(IProcessService processService, IWebView2SecuritySettings securitySettings, IWebPopupWindowService popupWindowService)
        {
            this.processService = processService;
            this.securitySettings = securitySettings;
            this.popupWindowService = popupWindowService;
        }

        public bool HasFixedNavigationBar { get; set; }
        public string BaseHost { get; set; }
        public WebPermissions PopupPermissions { get; set; }
        public BrowserSession Session { get; set; }
        public event EventHandler<PopupOpenedEventArgs> OnPopupOpened;
        public event EventHandler OnPopupClosed;

        public void HandleNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs args)
        {
            // The external check runs first, so a cross-host link opens outside even when
            // embedding is off; setting Handled stops WebView2 from opening its own window.
            if (ShouldUrlOpenInExternalBrowser(args.Uri))
            {
                this.processService.TryOpen(new Uri(args.Uri));
                args.Handled = true;
            }
            else if (!this.IsEmbeddingPopups || args.Uri.EndsWith(IframePopupFileName, StringComparison.InvariantCulture))
            {
                Log.Debug($"Opening hardened WebView2 popup (target: {args.Uri}).");
                // Handled is not set here but later inside the async creation, which holds a
                // deferral so WebView2 waits for that result.
                this.OpenHardenedPopup((CoreWebView2)sender, args);
            }
            else
            {
                Log.Debug($"Embedding a WebView2 popup (target: {args.Uri}).");
                // The request is marked handled whether or not anyone subscribes, so with no
                // subscriber nothing opens.
                this.OnPopupOpened?.Invoke(this, new PopupOpenedEventArgs(args.Uri));
                args.Handled = true;
            }
        }

        public void HandleWindowCloseRequested(object sender, object args)
        {
            // When not embedding, the popup is its own window, so only a log entry is written and
            // no event is raised.
            if (!this.IsEmbeddingPopups)
            {
                Log.Debug("Closing a WebView2 popup.");
            }
            else
            {
                Log.Debug($"Closing an embedded WebView2 popup.");
                this.OnPopupClosed?.Invoke(this, null);
            }
        }

        private void OpenHardenedPopup(CoreWebView2 opener, CoreWebView2NewWindowRequestedEventArgs args)
        {
            // The task is discarded and only a fault is observed, logged on the thread pool, so
            // exceptions do not reach the WebView2 event handler.
            _ = this.CreateHardenedPopupAsync(opener, args).ContinueWith(
                t => Log.Error($"Failed to create hardened popup: {t.Exception}"),
                CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
        }

        private async System.Threading.Tasks.Task CreateHardenedPopupAsync(CoreWebView2 opener, CoreWebView2NewWindowRequestedEventArgs args)
        {
            // The deferral keeps WebView2 waiting across the awaits until NewWindow is set; the
            // finally block completes it even if creation fails.
            var deferral = args.GetDeferral();
            try {
                var environment = opener.Environment;

                // WPF controls must be created on the UI thread; InvokeAsync with an async lambda
                // yields a nested task, and Unwrap makes the outer await cover the whole setup
                // rather than only its first await.
                await System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    var popupWebView = new WebView2();
                    // With no session or a shared one, the popup uses the opener's default
                    // profile; otherwise it gets the session's named profile, in InPrivate mode
                    // when the session is ephemeral.
                    if (this.Session == null || this.Session.IsShared)
                    {
                        await popupWebView.EnsureCoreWebView2Async(environment);
                    }
                    else
                    {
                        var options = environment.CreateCoreWebView2ControllerOptions();
                        options.ProfileName = this.Session.ProfileName;
                        options.IsInPrivateModeEnabled = this.Session.IsEphemeral;
                        await popupWebView.EnsureCoreWebView2Async(environment, options);
                    }

                    // These settings are applied before NewWindow is assigned, so the guards are
                    // in place before the popup's first navigation.
                    this.securitySettings.ApplyHardenedSettings(popupWebView.CoreWebView2);
                    this.securitySettings.ApplySubFrameNavigationGuard(popupWebView.CoreWebView2);
                    this.securitySettings.ApplyPopupEventHandlers(popupWebView.CoreWebView2, this.PopupPermissions);

                    var windowContent = new Window
                    {
                        Content = popupWebView,
                    };
                    windowContent.Title = "Contoso Camera Station Pro";

                    // Size and position from the window.open features are applied only when
                    // supplied; otherwise WPF defaults apply.
                    var windowFeatures = args.WindowFeatures;
                    if (windowFeatures.HasSize)
                    {
                        windowContent.Width = windowFeatures.Width;
                        windowContent.Height = windowFeatures.Height;
                    }

                    if (windowFeatures.HasPosition)
                    {
                        windowContent.Left = windowFeatures.Left;
                        windowContent.Top = windowFeatures.Top;
                    }

                    // Disposes the WebView2 when the window closes so its browser resources are
                    // released.
                    windowContent.Closed += (s, e) => popupWebView.Dispose();
                    this.popupWindowService.Track(windowContent);

                    // Assigning NewWindow makes WebView2 load the requested content into this
                    // popup.
                    args.NewWindow = popupWebView.CoreWebView2;
                    args.Handled = true;

                    windowContent.Show();
                }).Task.Unwrap();
            } finally {
                deferral.Complete();
            }
        }

        private bool ShouldUrlOpenInExternalBrowser(string targetUrl)
        {
            // A fixed navigation bar keeps every link inside, as do relative or unparseable
            // targets.
            if (this.HasFixedNavigationBar || !Uri.TryCreate(targetUrl, UriKind.Absolute, out var target) || !AllowedExternalSchemes.Contains(target.Scheme))
            {
                return false;
            }

            // If we don't have a valid base URL then assume the popup comes from an internal site
            if (!Uri.TryCreate(this.BaseHost, UriKind.Absolute, out var baseUri))
            {
                return false;
            }

            // Consider cross-host navigation as something that should be open in the default browser
            return !string.Equals(target.Host, baseUri.Host, StringComparison.OrdinalIgnoreCase);
        }
    }
}

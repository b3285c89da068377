using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CA.Core.Processes;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;
using Client.Common.UI.Controls.Web.Private.Navigation;
using Client.Common.UI.DragAndDrop;
using Client.Themes.Constants;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.UI.Components;
using DrawingColor = System.Drawing.Color;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

namespace Client.Common.UI.Controls.Web.Private
{
    /// <summary>
    /// Implements <see cref="IAcsWebBrowser"/> using the embedded <see cref="WebView2"/> control.
    /// This class encapsulates all WebView2-specific setup and event wiring.
    /// </summary>
    [SupportedOSPlatform("Windows")]
    internal class AcsWebBrowser : IAcsWebBrowser, IDisposable
    {
        /// <summary>
        /// The virtual host name mapped to the local Help folder.
        /// Must match the URI built by <see cref="HelpViewModel.CurrentPageUrl"/>.
        /// </summary>
        internal const string OfflineHelpHostName = "offlinehelp.local";

        // Both the embeddable browser and the floating popup panes need microphone
        // and camera. Everything else stays denied everywhere.
        private const WebPermissions PopupInheritablePermissions =
            WebPermissions.Microphone | WebPermissions.Camera;

        private readonly ICustomRequestHandler requestHandler;
        private readonly ICustomResourceRequestHandler resourceRequestHandler;
        private readonly ICustomMenuHandler menuHandler;
        private readonly ICustomLifeSpanHandler lifeSpanHandler;
        private readonly ICustomDownloadHandler downloadHandler;
        private readonly ICustomJsDialogHandler jsDialogHandler;
        private readonly IJavaScriptLocalStorageService javaScriptLocalStorageService;
        private readonly IWebViewCookieService cookieService;
        private readonly IWebView2SecuritySettings securitySettings;
        private readonly Func<string, IReadOnlyDictionary<string, object>, WebMessageDispatcher> webMessageDispatcherProvider;
        private readonly IThemeSelectorService themeSelectorService;
        private readonly BrowserSetup browserSetup;
        private readonly IWebView2EnvironmentHolder webView2EnvironmentHolder;
        private readonly INavigationSchemeValidator navigationSchemeValidator;
        private readonly IWebView2FailureClassifier failureClassifier;
        private readonly IProcessService processService;
        private readonly UsbBridge usbBridge;
        private readonly WebView2 webView2;
        private readonly IWebViewNavigationGate navigationGate;
        private readonly WebViewInputState inputState;
        private readonly IDragSessionCoordinator dragSessionCoordinator;
        private readonly BrowserTeardown teardown = new BrowserTeardown();
        /// <summary>
        /// A 32-character hex token per instance, embedded in the click listener script and
        /// required by WebContentClickMessage.TryParse.
        /// </summary>
        private readonly string webContentClickToken = Guid.NewGuid().ToString("N");
        /// <summary>
        /// The counter is shared by all instances, and Interlocked keeps ids distinct under
        /// concurrent construction. The first instance gets id 1.
        /// </summary>
        private readonly int instanceId = Interlocked.Increment(ref instanceCounter);
        private static int instanceCounter;
        private IWebBrowserViewModel? configuredViewModel;
        /// <summary>
        /// Read through IsLoading and IsDisposed, possibly from other threads, hence volatile.
        /// </summary>
        private volatile bool isLoading;
        private volatile bool isDisposed;
        private bool hasReportedBecameUnusable;
        private string? pendingNavigationUrl;
        private CoreWebView2Environment? environment;
        private CoreWebView2? coreWebView2;

        public AcsWebBrowser(ICustomRequestHandler requestHandler, ICustomMenuHandler menuHandler,
            ICustomLifeSpanHandler lifeSpanHandler, ICustomDownloadHandler downloadHandler,
            ICustomJsDialogHandler jsDialogHandler, IWebViewCookieService cookieService,
            IWebView2SecuritySettings securitySettings,
            Func<string, IReadOnlyDictionary<string, object>, WebMessageDispatcher> webMessageDispatcherProvider,
            IThemeSelectorService themeSelectorService, BrowserSetup browserSetup,
            IWebView2EnvironmentHolder webView2EnvironmentHolder,
            INavigationSchemeValidator navigationSchemeValidator,
            IWebView2FailureClassifier failureClassifier, IProcessService processService,
            IDragSessionCoordinator dragSessionCoordinator, UsbBridge usbBridge,
            Func<LocalStorageSettings, IJavaScriptLocalStorageService> javaScriptLocalStorageServiceProvider)
        {
            this.requestHandler = requestHandler;
            this.menuHandler = menuHandler;
            this.lifeSpanHandler = lifeSpanHandler;
            this.downloadHandler = downloadHandler;
            this.jsDialogHandler = jsDialogHandler;
            this.cookieService = cookieService;
            this.securitySettings = securitySettings;
            this.webMessageDispatcherProvider = webMessageDispatcherProvider;
            this.themeSelectorService = themeSelectorService;
            this.browserSetup = browserSetup;
            lifeSpanHandler.Session = browserSetup.Session;
            // Popups inherit only the intersection: with Permissions = Camera | Notifications,
            // popups get Camera alone. A popup never gains a permission this browser itself lacks.
            lifeSpanHandler.PopupPermissions = browserSetup.Permissions & PopupInheritablePermissions;
            this.webView2EnvironmentHolder = webView2EnvironmentHolder;
            // Detached in Dispose; the handler itself also ignores events once disposed.
            webView2EnvironmentHolder.EnvironmentInvalidated += OnEnvironmentInvalidated;
            this.navigationSchemeValidator = navigationSchemeValidator;
            this.failureClassifier = failureClassifier;
            this.processService = processService;
            this.usbBridge = usbBridge;

            webView2 = new WebView2
            {
                // Prevent pixel snapping issues with WebView2 surface rendering
                SnapsToDevicePixels = true,
                // WebView2 manages its own focus; a widget drag must not steal it
                AllowDrop = false
            };

            // WebView2 is a host child: Tab and Shift+Tab move WPF focus to its
            // neighbours directly. Withheld, they reached the engine's own tab
            // handling, where rapidly alternating the keys crashed the page
            // process — inside the tunnel thunk, so no .NET handler saw a throw,
            // Windows Error Reporting gave up after 69 seconds, and the host died
            // with no exception on either side.
            KeyboardNavigation.SetIsTabStop(webView2, false);
            webView2.DefaultBackgroundColor = GetThemeBackgroundColor();
            themeSelectorService.PropertyChanged += OnThemeBackgroundChanged;
            javaScriptLocalStorageService = javaScriptLocalStorageServiceProvider(browserSetup.LocalStorageSettings);
            javaScriptLocalStorageService.ValuesChanged += OnInjectedValuesChanged;
            // The target reads coreWebView2 and isDisposed through lambdas, so the gate always
            // sees their current values, including the core that only exists after initialization.
            navigationGate = new WebViewNavigationGate(
                new WebView2ScriptTarget(webView2, () => coreWebView2, () => isDisposed),
                themeSelectorService, browserSetup.LocalStorageSettings,
                () => javaScriptLocalStorageService.ReRegisterDocumentCreatedScriptAsync());

            // Resolving it once makes the per-request dispatch
            // below an assignment instead of a requestHandlerFactory.Create call
            // on every intercepted request, which would have rebuilt and
            // re-wired the whole host-gateway pipeline each time.
            resourceRequestHandler = requestHandler.GetResourceRequestHandler();
            this.dragSessionCoordinator = dragSessionCoordinator;
            inputState = new WebViewInputState(new WebView2InputTarget(webView2));
            // The participant is removed again in Dispose.
            dragSessionCoordinator.AddParticipant(inputState);
        }

        /// <summary>
        /// Subscriptions are stored on the life span handler, not on this object.
        /// </summary>
        public event EventHandler<PopupOpenedEventArgs>? OnPopupOpened
        {
            add => lifeSpanHandler.OnPopupOpened += value;
            remove => lifeSpanHandler.OnPopupOpened -= value;
        }

        public event EventHandler? OnPopupClosed
        {
            add => lifeSpanHandler.OnPopupClosed += value;
            remove => lifeSpanHandler.OnPopupClosed -= value;
        }

        public event EventHandler<WebContentClickedEventArgs>? WebContentClicked;

        /// <summary>
        /// Raised when the page asks to toggle fullscreen (e.g. via F11).
        /// </summary>
        public event EventHandler? FullScreenToggleRequested;

        public event EventHandler? IsBrowserInitializedChanged;

        /// <summary>
        /// Forwarded to the control, so subscribers observe the WPF element's own Loaded.
        /// </summary>
        public event RoutedEventHandler Loaded
        {
            add => webView2.Loaded += value;
            remove => webView2.Loaded -= value;
        }

        public event EventHandler<FrameLoadStartEventArgs>? FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs>? FrameLoadEnd;
        public event EventHandler<LoadErrorEventArgs>? LoadError;
        public event EventHandler? BecameUnusable;
        public event EventHandler<LoadingStateChangedEventArgs>? LoadingStateChanged;
        public event EventHandler<StatusMessageEventArgs>? StatusMessage;

        /// <summary>
        /// Turns false as soon as Dispose starts, even before coreWebView2 is cleared.
        /// </summary>
        public bool IsBrowserInitialized => !isDisposed && this.coreWebView2 != null;

        public bool IsDisposed => isDisposed;

        public bool IsLoading => isLoading;

        public bool CanGoBack => webView2.CanGoBack;

        public bool CanGoForward => webView2.CanGoForward;

        public bool IsEmbeddingPopups
        {
            get => lifeSpanHandler.IsEmbeddingPopups;
            set => lifeSpanHandler.IsEmbeddingPopups = value;
        }

        public bool HasFixedNavigationBar
        {
            get => lifeSpanHandler.HasFixedNavigationBar;
            set => lifeSpanHandler.HasFixedNavigationBar = value;
        }

        public bool IsContextMenuEnabled
        {
            get => menuHandler.IsContextMenuEnabled;
            set => menuHandler.IsContextMenuEnabled = value;
        }

        public string? Address
        {
            get => webView2.Source?.ToString();
            set
            {
                // Both handlers track the address even when it is empty or the browser is not yet
                // ready.
                lifeSpanHandler.BaseHost = value;
                jsDialogHandler.Address = value;

                // WebView2 throws a COM exception when Navigate receives null or
                // empty input. Redirect session-workspace tabs pass null as the
                // initial URL because their address is resolved asynchronously;
                // skipping navigation here lets the flow proceed normally once
                // SetAddressFromSessionMetadata is finished.
                if (string.IsNullOrEmpty(value))
                {
                    Log.Debug("Address setter called with null or empty URL, skipping navigation.");
                    return;
                }

                if (coreWebView2 == null)
                {
                    Log.Warn($"Address setter called before CoreWebView2 is initialized. URL will be navigated after init: {value}");
                    // Only the latest early URL is kept; a second early assignment replaces the
                    // first. The URL is also passed to bridge setup and is navigated once setup
                    // finishes.
                    pendingNavigationUrl = value;
                    return;
                }

                // After initialization the address goes through the navigation gate, whereas Load
                // calls Navigate directly.
                navigationGate.RequestNavigation(value);
            }
        }

        public FrameworkElement UnderlyingFrameworkElement => webView2;

        public void SetHostEnabled(bool isEnabled) => inputState.SetHostEnabled(isEnabled);

        public async Task InitializeAsync()
        {
            Log.Debug($"Initializing WebView2 browser instance #{instanceId}.");

            environment = await webView2EnvironmentHolder.GetEnvironmentAsync();

            // The control may have been unloaded while the environment was being
            // prepared (the child window gets destroyed, which is
            // E_INVALIDARG).
            if (isDisposed || PresentationSource.FromVisual(webView2) == null)
            {
                Log.Debug("WebView2 initialization aborted — control is not in the visual tree.");
                return;
            }

            if (environment is null)
            {
                Log.Error($"WebView2 initialization failed for instance #{instanceId}: " +
                          $"no embedded web browser environment is available.");
                ReportBecameUnusable();
                return;
            }

            // TryCreateControllerAsync logs and reports its own failures; a false result needs no
            // further handling here.
            if (!await TryCreateControllerAsync())
                return;

            // Check again: the control may have been disposed while the controller was being created.
            if (isDisposed || coreWebView2 == null)
            {
                Log.Debug("WebView2 control disposed during initialization, skipping setup.");
                return;
            }

            if (!await TrySetupAsync(coreWebView2))
                return;

            // Only a session that reached `Setup` has proven itself. Marking it
            // earlier replicated a dead environment indefinitely: every failed
            // attempt re-marked the one that predated it. Re-marking the same
            // session is harmless.
            webView2EnvironmentHolder.NotifyEnvironmentIsWorking(environment);
        }

        public void Load(string url)
        {
            // The scheme check only runs when the URL parses as absolute. Anything else goes on to
            // Navigate, and OnNavigationStarting cancels it if its URI does not parse.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri)
                && !navigationSchemeValidator.IsNavigationSchemeAllowed(uri))
            {
                Log.Warn($"Blocked navigation to disallowed scheme: {uri.Scheme}");
                return;
            }

            // Before initialization, or after Dispose, coreWebView2 is null and the call does
            // nothing.
            TryCallBrowser(() => coreWebView2?.Navigate(url), "navigation");
        }

        public void Reload() => TryCallBrowser(() => coreWebView2?.Reload(), "reload");

        public bool Focus() => webView2.Focus();

        public void ShowDevTools() =>
            TryCallBrowser(() => coreWebView2?.OpenDevToolsWindow(), "developer tools");

        public void GoBack() => TryCallBrowser(() => coreWebView2?.GoBack(), "back navigation");

        public void GoForward() => TryCallBrowser(() => coreWebView2?.GoForward(), "forward navigation");

        /// <summary>
        /// Unlike navigation, script execution is not wrapped by TryCallBrowser, so browser
        /// failures propagate to the caller.
        /// </summary>
        public async Task<string?> ExecuteScriptAsync(string script)
        {
            if (coreWebView2 == null)
                return null;

            return await coreWebView2.ExecuteScriptAsync(script);
        }

        public async Task<string?> AddScriptToExecuteOnDocumentCreatedAsync(string script)
        {
            if (coreWebView2 == null)
                return null;

            return await coreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(script);
        }

        public void RemoveScriptToExecuteOnDocumentCreated(string scriptId)
        {
            coreWebView2?.RemoveScriptToExecuteOnDocumentCreated(scriptId);
        }

        public void NavigateToString(string htmlContent)
        {
            coreWebView2?.NavigateToString(htmlContent);
        }

        public async Task<IReadOnlyList<Cookie>> GetCookiesAsync(string url, IReadOnlyList<string>? desiredNames)
        {
            if (!webView2.Dispatcher.CheckAccess())
            {
                // InvokeAsync returns a DispatcherOperation wrapping the Task of the re-entered
                // call, so the first await yields that inner Task and the second yields the
                // cookies. On the UI thread CheckAccess is true, so the re-entered call goes
                // straight to the cookie read.
                return await await webView2.Dispatcher.InvokeAsync(() => GetCookiesAsync(url, desiredNames));
            }

            return await TryCallBrowserAsync(
                () => ReadCookiesAsync(url, desiredNames), "reading cookies", Array.Empty<Cookie>());
        }

        public bool TrySetCookie(Cookie cookie, string? url = null)
        {
            if (!webView2.Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until the UI thread has stored the cookie.
                return webView2.Dispatcher.Invoke(() => TrySetCookie(cookie, url));
            }

            return TryCallBrowser(() => StoreCookie(cookie, url), "setting a cookie", false);
        }

        public async Task DeleteCookiesAsync(string url, IReadOnlyList<string> names)
        {
            if (!webView2.Dispatcher.CheckAccess())
            {
                await await webView2.Dispatcher.InvokeAsync(() => DeleteCookiesAsync(url, names));
                return;
            }

            await TryCallBrowserAsync(() => DeleteNamedCookiesAsync(url, names), "deleting cookies");
        }

        public void DeleteAllCookies()
        {
            if (!webView2.Dispatcher.CheckAccess())
            {
                webView2.Dispatcher.Invoke(DeleteAllCookies);
                return;
            }

            TryCallBrowser(DeleteStoredCookies, "deleting all cookies");
        }

        public void ConfigureHandlers(Window owner, Guid? tabId, string? componentTelemetryName, IWebBrowserViewModel viewModel)
        {
            requestHandler.Owner = owner;
            requestHandler.TabId = tabId;
            requestHandler.ComponentTelemetryName = componentTelemetryName;
            configuredViewModel = viewModel;
            resourceRequestHandler.WebBrowserViewModel = viewModel;
            resourceRequestHandler.ComponentTelemetryName = componentTelemetryName;
            jsDialogHandler.Owner = owner;
            jsDialogHandler.TabId = tabId;
        }

        public void Dispose()
        {
            if (isDisposed)
                return;

            // The flag is set first so that initialization still in flight sees it in its
            // exception filters and post-await checks and stops instead of reporting a failure.
            isDisposed = true;
            Log.Debug($"Disposing WebView2 browser instance #{instanceId}.");

            // A NavigationCompleted that already raced ahead of the unhook below
            // must meet a cancelled wait, not an already-popped stack handle.
            requestHandler.CancelPendingAuthentication();

            // The participant was added in the constructor; removing it first keeps drag sessions
            // from reaching this input state during teardown.
            dragSessionCoordinator.RemoveParticipant(inputState);

            webView2EnvironmentHolder.EnvironmentInvalidated -= OnEnvironmentInvalidated;
            themeSelectorService.PropertyChanged -= OnThemeBackgroundChanged;
            // PreviewKeyDown is attached in SetupCoreWebView2Async but is not part of
            // UnsubscribeFromCore, so it is detached here separately.
            webView2.PreviewKeyDown -= OnPreviewKeyDown;

            // Remove the cookie manager from the service's private dictionary.
            // The CoreWebView2CookieManager holds a COM reference to the CoreWebView2
            // instance; dropping this reference allows the native WebView2 object to be
            // GC'd and its renderer process to shut down correctly instead of getting stuck.
            cookieService.Unregister(this);

            // The local copy keeps the instance reachable by the teardown closure after the field
            // is cleared below.
            var core = coreWebView2;
            if (core != null)
            {
                teardown.TryRun(() => UnsubscribeFromCore(core), $"unsubscribing from the browser of instance #{instanceId}");
                coreWebView2 = null;
            }

            javaScriptLocalStorageService.ValuesChanged -= OnInjectedValuesChanged;

            // Remove injected scripts from browser before disposing the control, so the browser shuts down cleanly.
            javaScriptLocalStorageService.Dispose();

            // The control is disposed last, after all handlers are detached and injected scripts
            // are removed, so no event reaches this object from a half-torn-down control.
            teardown.DisposeControl(webView2, $"the control of instance #{instanceId}");
        }

        internal static string GetDeepLinkFetchShimScript()
        {
            return "(function(){" +
                   "if(window.__acsDeepLinkFetchShim){return;}" +
                   "window.__acsDeepLinkFetchShim=true;" +
                   "var _fetch=window.fetch;" +
                   "window.fetch=function(input,init){" +
                   "var url=(input instanceof Request)?input.url:String(input);" +
                   "if(/^axacs:\\/\\//i.test(url)){" +
                   "window.chrome.webview.postMessage(JSON.stringify({type:'deepLink',url:url}));" +
                   "return Promise.resolve(new Response(null,{status:200,statusText:'OK'}));" +
                   "}" +
                   "return _fetch.apply(this,arguments);" +
                   "};})();";
        }

        /// <summary>
        /// Creates the WebView2 controller for the configured session.
        /// </summary>
        private async Task<bool> TryCreateControllerAsync()
        {
            try
            {
                // Shared profile: default controller (shared `Default` user data
                // folder). Separate profile: named, encrypted by the environment's own
                // account, in a folder distinct from the default. Off the record:
                // `IsInPrivateModeEnabled` — orthogonal to a profile, which stays
                // selected and whose encryption stays on. Both controller arguments are
                // read-only once the control exists.
                if (browserSetup.Session.IsShared)
                {
                    await webView2.EnsureCoreWebView2Async(environment);
                }
                else
                {
                    // environment is non-null here because InitializeAsync returns early when it
                    // is null.
                    var options = environment!.CreateCoreWebView2ControllerOptions();
                    options.ProfileName = browserSetup.Session.ProfileName;
                    options.IsInPrivateModeEnabled = browserSetup.Session.IsEphemeral;
                    await webView2.EnsureCoreWebView2Async(environment, options);
                }

                // Tear-down race: Dispose() can run while `EnsureCoreWebView2Async`
                // is in flight; `CoreWebView2` then throws `InvalidOperationException`.
                try
                {
                    coreWebView2 = webView2.CoreWebView2;
                }
                catch (InvalidOperationException exception) when (!this.isDisposed)
                {
                    Log.Error($"WebView2 initialization failed for instance #{instanceId}: " +
                              $"the browser process died while the browser was being created. {exception}");
                    // A render-process crash at startup (STATUS_ACCESS_VIOLATION, 0xC0000005) means
                    // this runtime/cache combination is bad: rebuild the shared browser instance from
                    // a clean state on the next attempt instead of reusing the poisoned one.
                    webView2EnvironmentHolder.InvalidateEnvironment(environment);
                    ReportBecameUnusable();
                    return false;
                }

                return true;
            }
            catch (COMException exception)
            {
                HandleBrowserFailure(exception, "initialization");
                return false;
            }
            catch (UnauthorizedAccessException exception)
            {
                HandleBrowserFailure(exception, "initialization");
                return false;
            }
            catch (IOException exception)
            {
                HandleBrowserFailure(exception, "initialization");
                return false;
            }
            catch (InvalidOperationException exception) when (IsBrowserFailure(exception))
            {
                HandleBrowserFailure(exception, "initialization");
                return false;
            }
            catch (NullReferenceException) when (this.isDisposed)
            {
                // Fire-and-forget from Dispose() can race here; the browser was
                // torn down mid-init and `webView2.EnsureCoreWebView2Async(...)`
                // hits a declined handle (NullReferenceException).
                Log.Debug("WebView2 initialization aborted — control disposed during async init.");
                return false;
            }
        }

        private async Task<bool> TrySetupAsync(CoreWebView2 core)
        {
            try
            {
                // WndProc tunneling requires the HWND to exist; ISAWindow is available at this point.
                inputState.OnTargetReady();

                // Re-sync in case the theme changed between control creation and now.
                SyncControllerDefaultBackgroundColor();

                // Disable OS-level text scaling inside WebView2. The WPF layer already
                // applies IThemeService.TextScaleFactor via a LayoutTransform, but Chromium also
                // reads the Windows accessibility TextScaleFactor setting on its own, causing doubled
                // text and screenshot capture failures on high-DPI displays.
                DisableOsTextScaling();

                Log.Info($"WebView2 browser initialized. Runtime: {core.Environment.BrowserVersionString}");

                await SetupCoreWebView2Async(core);

                return true;
            }
            catch (COMException exception)
            {
                HandleBrowserFailure(exception, "setup");
                return false;
            }
            catch (UnauthorizedAccessException exception)
            {
                HandleBrowserFailure(exception, "setup");
                return false;
            }
            catch (IOException exception)
            {
                HandleBrowserFailure(exception, "setup");
                return false;
            }
            catch (InvalidOperationException exception) when (IsBrowserFailure(exception))
            {
                HandleBrowserFailure(exception, "setup");
                return false;
            }
            catch (NullReferenceException) when (isDisposed)
            {
                Log.Debug("WebView2 setup aborted — control disposed during configuration.");
                return false;
            }
        }

        private void UnsubscribeFromCore(CoreWebView2 core)
        {
            core.NavigationStarting -= OnNavigationStarting;
            core.ContentLoading -= OnContentLoading;
            core.NavigationCompleted -= OnNavigationCompleted;
            core.HistoryChanged -= OnHistoryChanged;
            core.StatusBarTextChanged -= OnStatusBarTextChanged;
            core.ProcessFailed -= OnProcessFailed;
            core.BasicAuthenticationRequested -= OnBasicAuthenticationRequested;
            core.ServerCertificateErrorDetected -= OnServerCertificateErrorDetected;
            core.WebResourceRequested -= OnWebResourceRequested;
            core.ContextMenuRequested -= OnContextMenuRequested;
            core.NewWindowRequested -= OnNewWindowRequested;
            core.WindowCloseRequested -= OnWindowCloseRequested;
            core.PermissionRequested -= OnPermissionRequested;
            core.ScriptDialogOpening -= OnScriptDialogOpening;
            core.DownloadStarting -= OnDownloadStarting;
            core.WebMessageReceived -= OnWebContentClickMessage;
            browserSetup.TearDownBridge(core);
        }

        /// <summary>
        /// A void call is run through the generic overload with a dummy result; the boolean is
        /// discarded.
        /// </summary>
        private void TryCallBrowser(Action call, string operation)
        {
            TryCallBrowser(() =>
            {
                call();
                return true;
            }, operation, false);
        }

        /// <summary>
        /// Only COM failures, and InvalidOperationExceptions accepted by IsBrowserFailure, are
        /// turned into valueOnFailure. Every other exception propagates to the caller.
        /// </summary>
        private T TryCallBrowser<T>(Func<T> call, string operation, T valueOnFailure)
        {
            try
            {
                return call();
            }
            catch (COMException exception)
            {
                HandleBrowserFailure(exception, operation);
            }
            catch (InvalidOperationException exception) when (IsBrowserFailure(exception))
            {
                HandleBrowserFailure(exception, operation);
            }

            return valueOnFailure;
        }

        private async Task TryCallBrowserAsync(Func<Task> call, string operation)
        {
            await TryCallBrowserAsync(async () =>
            {
                await call();
                return true;
            }, operation, false);
        }

        private async Task<T> TryCallBrowserAsync<T>(Func<Task<T>> call, string operation, T valueOnFailure)
        {
            try
            {
                return await call();
            }
            catch (COMException exception)
            {
                HandleBrowserFailure(exception, operation);
            }
            catch (InvalidOperationException exception) when (IsBrowserFailure(exception))
            {
                HandleBrowserFailure(exception, operation);
            }

            return valueOnFailure;
        }

        /// <summary>
        /// After Dispose every InvalidOperationException counts as a browser failure.
        /// HandleBrowserFailure then only logs at debug level, so a teardown race never raises
        /// BecameUnusable.
        /// </summary>
        private bool IsBrowserFailure(InvalidOperationException exception)
        {
            return isDisposed || exception.InnerException is COMException;
        }

        private void HandleBrowserFailure(Exception exception, string stage)
        {
            if (isDisposed)
            {
                Log.Debug($"WebView2 {stage} aborted — control disposed during async init.");
                return;
            }

            // The outcome depends on the classification. TeardownRace is logged as a warning and
            // leaves the environment alone. EnvironmentUnusable also drops the shared environment
            // so the next attempt rebuilds it. Every other failure only reports this instance as
            // unusable.
            WebView2FailureKind failureKind = failureClassifier.Classify(exception);
            
            if (failureKind == WebView2FailureKind.TeardownRace)
            {
                Log.Warn(
                    $"WebView2 {stage} was aborted by the runtime for instance #{instanceId}. " +
                    $"HRESULT: 0x{failureClassifier.GetRuntimeHResult(exception):X8}");
                ReportBecameUnusable();
                return;
            }

            Log.Error(
                $"WebView2 {stage} failed for instance #{instanceId}: {exception}");

            if (failureKind == WebView2FailureKind.EnvironmentUnusable)
            {
                webView2EnvironmentHolder.InvalidateEnvironment(environment);
            }

            ReportBecameUnusable();
        }

        private void ReportBecameUnusable()
        {
            // BecameUnusable is raised at most once per instance, however many failure paths
            // (process exit, invalidation, call failures) reach this point.
            if (hasReportedBecameUnusable)
                return;

            hasReportedBecameUnusable = true;
            BecameUnusable?.Invoke(this, EventArgs.Empty);
        }

        private async Task<IReadOnlyList<Cookie>> ReadCookiesAsync(string url, IReadOnlyList<string>? desiredNames)
        {
            var manager = coreWebView2?.CookieManager;
            if (manager == null)
                return Array.Empty<Cookie>();

            // A null URL becomes the empty string, which asks the cookie manager for every cookie
            // in the profile.
            var coreCookies = await manager.GetCookiesAsync(url ?? string.Empty);
            IEnumerable<CoreWebView2Cookie> selected = coreCookies;
            // A null or empty name list returns every cookie; names match case-insensitively.
            if (desiredNames != null && desiredNames.Count > 0)
            {
                var nameSet = new HashSet<string>(desiredNames, StringComparer.OrdinalIgnoreCase);
                selected = coreCookies.Where(c => nameSet.Contains(c.Name));
            }

            return selected.Select(c => new Cookie(
                c.Name, c.Value, c.Domain, c.Path,
                c.Expires, c.SameSite.ToString())).ToList();
        }

        private bool StoreCookie(Cookie cookie, string? url)
        {
            var manager = coreWebView2?.CookieManager;
            if (manager == null)
                return false;

            var domain = cookie.Domain;
            // The URL's host is used only when the cookie has no domain of its own and the URL
            // parses as absolute.
            if (string.IsNullOrEmpty(domain) && Uri.TryCreate(url, UriKind.Absolute, out var uri))
                domain = uri.Host;

            var coreCookie = manager.CreateCookie(cookie.Name, cookie.Value, domain ?? string.Empty, cookie.Path ?? "/");
            if (cookie.Expires.HasValue)
                coreCookie.Expires = cookie.Expires.Value;
            // An empty or unrecognised SameSite value leaves the cookie manager's default in
            // place.
            if (!string.IsNullOrEmpty(cookie.SameSite)
                && Enum.TryParse<CoreWebView2CookieSameSiteKind>(cookie.SameSite, true, out var sameSite))
                coreCookie.SameSite = sameSite;

            manager.AddOrUpdateCookie(coreCookie);
            return true;
        }

        private async Task DeleteNamedCookiesAsync(string url, IReadOnlyList<string>? names)
        {
            var manager = coreWebView2?.CookieManager;
            // Unlike reading, a null or empty name list deletes nothing rather than everything.
            if (manager == null || names == null || names.Count == 0)
                return;

            var cookies = await manager.GetCookiesAsync(url ?? string.Empty);
            var nameSet = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
            foreach (var cookie in cookies)
            {
                if (nameSet.Contains(cookie.Name))
                    manager.DeleteCookie(cookie);
            }
        }

        private void DeleteStoredCookies()
        {
            var manager = coreWebView2?.CookieManager;
            if (manager == null)
                return;

            manager.DeleteAllCookies();
            Log.Debug("All browser cookies deleted.");
        }

        private void OnEnvironmentInvalidated(object? sender, WebView2EnvironmentInvalidatedEventArgs args)
        {
            // Only the environment this instance actually runs in. Holders are
            // per session now, so the holder is no filter; the stale-reference
            // check still matters because each session recreates on its own.
            if (isDisposed || environment == null || !ReferenceEquals(args.StaleEnvironment, environment))
                return;

            Log.Warn($"The embedded web browser environment behind instance #{instanceId} was discarded. " +
                     "The browser is unusable until it is built again.");

            ReportBecameUnusable();
        }

        private async Task SetupCoreWebView2Async(CoreWebView2 core)
        {
            // Set before any page loads so the first document already sees the theme's color
            // scheme.
            core.Profile.PreferredColorScheme = NameHelper.IsDarkTheme(themeSelectorService.SelectedTheme) ? CoreWebView2PreferredColorScheme.Dark : CoreWebView2PreferredColorScheme.Light;

            core.Settings.IsScriptEnabled = true;
            core.Settings.IsWebMessageEnabled = true;
            core.Settings.AreDefaultContextMenusEnabled = this.menuHandler.IsContextMenuEnabled;

            securitySettings.ApplyHardenedSettings(core);

            // Guard against malicious/compromised devices injecting arbitrary navigation URIs to fetch local non-ACS servers (like pfSense web UI)
            securitySettings.ApplySubFrameNavigationGuard(core);

            // WebView2 Edg/ version caused the site to block viewing
            core.Settings.UserAgent = Regex.Replace(
                core.Settings.UserAgent,
                @"\s*Edg/[\d.]+",
                string.Empty);

            // The virtual host is mapped only if the Help folder exists next to the executable;
            // otherwise offlinehelp.local addresses have nothing behind them.
            var helpFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
            if (Directory.Exists(helpFolderPath))
            {
                core.SetVirtualHostNameToFolderMapping(
                    OfflineHelpHostName,
                    helpFolderPath,
                    CoreWebView2HostResourceAccessKind.DenyCors);
            }
            else
            {
                Log.Warn($"Offline help folder not found: {helpFolderPath}");
            }

            core.NavigationStarting += OnNavigationStarting;
            core.ContentLoading += OnContentLoading;
            core.NavigationCompleted += OnNavigationCompleted;
            core.HistoryChanged += OnHistoryChanged;
            core.StatusBarTextChanged += OnStatusBarTextChanged;
            core.ProcessFailed += OnProcessFailed;
            core.BasicAuthenticationRequested += OnBasicAuthenticationRequested;
            core.ServerCertificateErrorDetected += OnServerCertificateErrorDetected;
            // The filter matches every URI in every resource context, so all requests pass through
            // OnWebResourceRequested.
            core.AddWebResourceRequestedFilter("*://*", CoreWebView2WebResourceContext.All);
            core.WebResourceRequested += OnWebResourceRequested;
            core.ContextMenuRequested += OnContextMenuRequested;
            core.NewWindowRequested += OnNewWindowRequested;
            core.WindowCloseRequested += OnWindowCloseRequested;
            core.PermissionRequested += OnPermissionRequested;
            core.ScriptDialogOpening += OnScriptDialogOpening;
            core.DownloadStarting += OnDownloadStarting;
            this.webView2.PreviewKeyDown += OnPreviewKeyDown;
            core.WebMessageReceived += OnWebContentClickMessage;

            // The click listener is registered per document, ahead of the bridge and deep-link
            // scripts, and carries this instance's token.
            await core.AddScriptToExecuteOnDocumentCreatedAsync(WebContentClickMessage.GetListenerScript(this.webContentClickToken));

            browserSetup.TryAddBridgeObject("usbBridge", usbBridge);
            await browserSetup.TrySetupBridgeAsync(core, pendingNavigationUrl,
                webMessageDispatcherProvider, OnDeepLinkRequested);

            if (browserSetup.AreAcsDeepLinksEnabled)
            {
                // fetch redirect limitation on WebView2, register a fetch-level shim
                await core.AddScriptToExecuteOnDocumentCreatedAsync(GetDeepLinkFetchShimScript());
            }

            // The cookie service learns of this browser only once setup has reached this point;
            // Dispose unregisters it.
            cookieService.Register(this);

            javaScriptLocalStorageService.Initialize(this);

            navigationGate.RegisterInitialThemeScripts();

            // The pending URL is consumed once and cleared, so a later setup does not navigate to
            // it again.
            if (!string.IsNullOrEmpty(pendingNavigationUrl))
            {
                navigationGate.RequestNavigation(pendingNavigationUrl);
                pendingNavigationUrl = null;
            }

            // Raised only after every handler, script and service registration above has
            // completed.
            IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Keeps <c>CoreWebView2Controller.DefaultBackgroundColor</c> in sync with
        /// the active theme. The background persists from the creation default until
        /// replaced, so every theme switch re-applies it.
        /// </summary>
        private void SyncControllerDefaultBackgroundColor()
        {
            var controller = GetCoreWebView2Controller();
            if (controller == null)
                return;

            controller.DefaultBackgroundColor = GetThemeBackgroundColor();
        }

        /// <summary>
        /// Disables the OS accessibility text scaling factor for this WebView2 control.
        /// Only applies when the Windows TextScaleFactor is above 100%.
        /// </summary>
        private void DisableOsTextScaling()
        {
            double textScaleFactor = GetWindowsTextScaleFactor();
            if (textScaleFactor <= 1.0)
                return;

            var controller = GetCoreWebView2Controller();
            if (controller == null)
            {
                Log.Warn("Could not access CoreWebView2Controller — OS text scaling override skipped.");
                return;
            }

            double originalRasterizationScale = controller.RasterizationScale;
            // The scale is divided by the text factor so Chromium's own text enlargement is
            // cancelled out. With a rasterization scale of 1.5 and a TextScaleFactor of 125%, 1.5
            // / 1.25 gives 1.2.
            double correctedRasterizationScale = originalRasterizationScale / textScaleFactor;

            // Monitor scale detection is switched off before the corrected scale is set; otherwise
            // the runtime could restore the monitor scale. From here on, a move to a monitor with
            // a different scale no longer updates this control's rasterization scale.
            controller.ShouldDetectMonitorScaleChanges = false;
            controller.RasterizationScale = correctedRasterizationScale;

            Log.Debug(
                $"WebView2 OS text scaling disabled. " +
                $"TextScaleFactor: {textScaleFactor}, " +
                $"RasterizationScale: {originalRasterizationScale} → {correctedRasterizationScale}.");
        }

        private CoreWebView2Controller? GetCoreWebView2Controller()
        {
            // WebView2 keeps its CoreWebView2Controller inside the non-public m_webview2Base object.
            var webView2BaseField = this.webView2.GetType().GetField("m_webview2Base",
                BindingFlags.Instance | BindingFlags.NonPublic);
            var webView2Base = webView2BaseField?.GetValue(this.webView2);
            if (webView2Base == null)
                return null;

            // The controller is an auto-property backing field; resolve it through
            // the base object's actual runtime type.
            var controllerField = webView2Base.GetType().GetField("<CoreWebView2Controller>k__BackingField",
                BindingFlags.Instance | BindingFlags.NonPublic);
            // Returns null if either non-public field cannot be found or holds nothing; every
            // caller treats null as "skip".
            return controllerField?.GetValue(webView2Base) as CoreWebView2Controller;
        }

        private static double GetWindowsTextScaleFactor()
        {
            using var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Accessibility");
            // The registry stores the factor as a whole percent, so 125 becomes 1.25. A missing
            // key, a non-integer value or a value of 100 or less all mean no scaling (1.0).
            if (key?.GetValue("TextScaleFactor") is int textScalePercent && textScalePercent > 100)
                return textScalePercent / 100.0;

            return 1.0;
        }

        private void OnDeepLinkRequested(string url)
        {
            resourceRequestHandler.TryHandleDeepLinkNavigation(url);
        }

        private DrawingColor GetThemeBackgroundColor()
        {
            // Opaque dark grey (43, 43, 43) for dark themes, white otherwise; used both for the
            // WPF control and for the native controller.
            return NameHelper.IsDarkTheme(this.themeSelectorService.SelectedTheme)
            ? DrawingColor.FromArgb(255, 43, 43, 43)
            : DrawingColor.White;
        }

        private void OnInjectedValuesChanged(object? sender, EventArgs args)
        {
            navigationGate.NotifyInjectedValuesChanged();
        }

        private void OnThemeBackgroundChanged(object? sender, PropertyChangedEventArgs args)
        {
            // Only SelectedTheme changes matter; other property notifications are ignored.
            if (args.PropertyName != nameof(IThemeSelectorService.SelectedTheme))
                return;

            // Must not throw out of a PropertyChanged handler — the theme service
            // would abort change propagation to everyone still subscribed.
            try
            {
                webView2.DefaultBackgroundColor = GetThemeBackgroundColor();

                // `CoreWebView2Profile.PreferredColorScheme` is settable post-init
                // and feeds the injected script's dark-mode branch.
                if (this.coreWebView2 != null)
                {
                    this.coreWebView2.Profile.PreferredColorScheme = NameHelper.IsDarkTheme(this.themeSelectorService.SelectedTheme) ? CoreWebView2PreferredColorScheme.Dark : CoreWebView2PreferredColorScheme.Light;
                }

                // Reload the current page first so the cleanup script's new
                // dark-mode branch references freshly-injected classes. Queueing
                // the cleanup before the reload would run it against the OLD DOM.
                navigationGate.NotifyThemeChanged();
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Theme change failed for WebView2 instance #{this.instanceId}: {exception.Message}");
            }
        }

        private void OnNavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs args)
        {
            if (!Uri.TryCreate(args.Uri, UriKind.Absolute, out var destinationUri))
            {
                args.Cancel = true;
                Log.Warn($"Blocked navigation to unparseable URI: {args.Uri}");
                return;
            }

            if (!navigationSchemeValidator.IsNavigationSchemeAllowed(destinationUri))
            {
                args.Cancel = true;

                // Cancel is already set, so the deep link, external launch or block below all
                // leave the embedded page where it was.
                if (resourceRequestHandler.TryHandleDeepLinkNavigation(args.Uri))
                    return;

                if (navigationSchemeValidator.IsExternalLaunchAllowed(destinationUri))
                {
                    // Safe handoff for recognized external local apps
                    this.processService.TryOpen(destinationUri);
                    return;
                }

                Log.Warn($"Blocked navigation to disallowed URI scheme '{destinationUri.Scheme}': {args.Uri}");
                return;
            }

            // isLoading becomes true only for navigations that passed the parse and scheme checks.
            isLoading = true;

            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(isLoading: true));

            var callback = configuredViewModel?.OnBeforeBrowseCallback;
            if (callback != null && callback(args.Uri))
            {
                Log.Debug($"Navigation cancelled by callback: {args.Uri}");
                args.Cancel = true;
                return;
            }

            if (destinationUri.Scheme == Uri.UriSchemeHttps || destinationUri.Scheme == Uri.UriSchemeHttp)
            {
                // WebMessageReceived filters by source, not by the per-message allow
                // list this updates: without this, no page could reach the bridge.
                browserSetup.UpdateAllowedOrigin(destinationUri);
            }
        }

        private void OnContentLoading(object? sender, CoreWebView2ContentLoadingEventArgs args)
        {
            // Error pages fire ContentLoading with IsErrorPage = true.
            // Skip those because LoadError will follow (NavigationCompleted with WebErrorStatus != Unknown).
            if (args.IsErrorPage)
                return;

            // The core's current Source is used rather than the event arguments, falling back to
            // an empty string after teardown.
            var url = coreWebView2?.Source ?? string.Empty;
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
        }

        private void OnNavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs args)
        {
            // Release the navigation gate first — before any listener or callback
            // runs — so a webMessage posted by the page after FrameLoadEnd is
            // delivered instead of being silently dropped as a premature message.
            navigationGate.NotifyNavigationCompleted();

            isLoading = false;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(isLoading: false));

            var url = coreWebView2?.Source ?? string.Empty;
            var httpStatusCode = args.HttpStatusCode;

            if (args.IsSuccess)
            {
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url, httpStatusCode));
                return;
            }

            // A failed navigation that still carries an HTTP status is reported as FrameLoadEnd,
            // not LoadError. Status 500 logs a warning, while 404 and 503 log at info level.
            if (httpStatusCode > 0)
            {
                if (httpStatusCode >= 500 && httpStatusCode != 503)
                {
                    Log.Warn($"Navigation completed with HTTP {httpStatusCode} for {url}");
                }
                else
                {
                    Log.Info($"Navigation completed with HTTP {httpStatusCode} for {url}");
                }
                
                FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url, httpStatusCode));
                return;
            }

            // A zero status means no HTTP response was received, so the engine's WebErrorStatus
            // name becomes the error code.
            var errorCode = args.WebErrorStatus.ToString();
            Log.Warn($"Navigation failed: {errorCode} for {url}");
            LoadError?.Invoke(this, new LoadErrorEventArgs(url, errorCode));
        }

        /// <summary>
        /// The event carries no new loading state; it re-announces the current one so subscribers
        /// can read CanGoBack and CanGoForward again.
        /// </summary>
        private void OnHistoryChanged(object? sender, object args)
        {
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(isLoading));
        }

        private void OnStatusBarTextChanged(object? sender, object args)
        {
            var message = coreWebView2?.StatusBarText ?? string.Empty;
            StatusMessage?.Invoke(this, new StatusMessageEventArgs(message));
        }

        private void OnBasicAuthenticationRequested(object? sender, CoreWebView2BasicAuthenticationRequestedEventArgs args)
        {
            requestHandler.HandleBasicAuthenticationRequested(sender, args);
        }

        private void OnServerCertificateErrorDetected(object? sender, CoreWebView2ServerCertificateErrorDetectedEventArgs args)
        {
            requestHandler.HandleServerCertificateErrorDetected(sender, args);

            // Surface the certificate error on the viewer (e.g. pfSense self-signed cert).
            if (args.Action == CoreWebView2ServerCertificateErrorAction.Cancel)
                configuredViewModel?.ShowCertificateError();
        }

        private void OnWebResourceRequested(object? sender, CoreWebView2WebResourceRequestedEventArgs args)
        {
            resourceRequestHandler.HandleWebResourceRequested(sender, args);
        }

        private void OnContextMenuRequested(object? sender, CoreWebView2ContextMenuRequestedEventArgs args)
        {
            menuHandler.HandleContextMenuRequested(sender, args);
        }

        private void OnNewWindowRequested(object? sender, CoreWebView2NewWindowRequestedEventArgs args)
        {
            Log.Debug($"New-window requested (instance #{instanceId}): {args.Uri}");

            // axacs:// over target=_blank must never reach an embedded popup: WebView2
            // hands popups no IWebBrowser, so the callback would hit a null browser.
            // Suppress the popup and route the URI to the bridge instead.
            if (resourceRequestHandler.TryHandleDeepLinkNavigation(args.Uri))
            {
                args.Handled = true;
                return;
            }

            // Every decision other than Allow sets Handled, so no popup is created for either an
            // external launch or a blocked scheme.
            var decision = navigationSchemeValidator.ClassifyScheme(args.Uri, out var destinationUri);
            if (decision != NavigationSchemeDecision.Allow)
            {
                if (decision == NavigationSchemeDecision.ExternalLaunch)
                {
                    processService.TryOpen(destinationUri!);
                }
                else
                {
                    Log.Warn($"Blocked new-window request to disallowed scheme: {args.Uri}");
                }

                args.Handled = true;
                return;
            }

            lifeSpanHandler.HandleNewWindowRequested(sender, args);
        }

        private void OnWindowCloseRequested(object? sender, object args)
        {
            lifeSpanHandler.HandleWindowCloseRequested(sender, args);
        }

        private void OnPermissionRequested(object? sender, CoreWebView2PermissionRequestedEventArgs args)
        {
            // Default-deny outside the explicit grant: site-requested notification,
            // geolocation and clipboard prompts must never reach a spurious dialog.
            var state = WebViewPermissionDecision.Decide(args.PermissionKind, this.browserSetup.Permissions);

            Log.Debug($"WebView2 permission '{args.PermissionKind}' resolved to '{state}' " +
                      $"(granted={this.browserSetup.Permissions}).");

            args.State = state;
        }

        private void OnScriptDialogOpening(object? sender, CoreWebView2ScriptDialogOpeningEventArgs args)
        {
            jsDialogHandler.HandleScriptDialogOpening(sender, args);
        }

        private void OnDownloadStarting(object? sender, CoreWebView2DownloadStartingEventArgs args)
        {
            downloadHandler.HandleDownloadStarting(sender, args);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs args)
        {
            // The page's own F11 support is bypassed with the host child HWND on
            // the platform, so the key has to be intercepted here or
            // nothing handles it at all.
            if (args.Key == Key.Escape && coreWebView2 != null)
            {
                // Force exit fullscreen if ESC is pressed (especially if focus leaves WebView2)
                _ = coreWebView2.ExecuteScriptAsync("if (document.fullscreenElement) { document.exitFullscreen(); }");
                return;
            }

            if (args.Key != Key.F11)
                return;

            FullScreenToggleRequested?.Invoke(this, EventArgs.Empty);
            // Only F11 is consumed; every other key passes through untouched.
            args.Handled = true;
        }

        private void OnWebContentClickMessage(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // The injected click listener posts via window.chrome.webview.postMessage,
            // which lands in WebMessageReceived. Messages that are not ours are silently ignored.
            try
            {
                // The token check drops messages from scripts that do not carry this instance's
                // token, including those meant for the bridge. A non-string message makes
                // TryGetWebMessageAsString throw, which the catch below logs.
                if (WebContentClickMessage.TryParse(e.TryGetWebMessageAsString(), this.webContentClickToken, out var clickArgs))
                {
                    WebContentClicked?.Invoke(this, clickArgs);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to forward WebView2 click to WPF: {ex.Message}");
            }
        }

        private void OnProcessFailed(object? sender, CoreWebView2ProcessFailedEventArgs args)
        {
            Log.Error($"WebView2 process failed (instance #{instanceId}): " +
                      $"Kind={args.ProcessFailedKind}, ExitCode={args.ExitCode}.");

            // The browser process exited. Every subsequent browser created from
            // the same environment would come up broken too; dropping it lets
            // the next attempt start clean.
            if (args.ProcessFailedKind == CoreWebView2ProcessFailedKind.BrowserProcessExited)
            {
                this.webView2EnvironmentHolder.InvalidateEnvironment(this.environment);
                ReportBecameUnusable();
            }
        }
    }
}

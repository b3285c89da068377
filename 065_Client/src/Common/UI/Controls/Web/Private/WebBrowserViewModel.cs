/*
 * Backs an embedded web browser control by passing navigation, cookie and script calls to the
 * current Browser instance, and by turning that browser's load events into error,
 * proxy-authentication and loaded-content flags that the view binds to. Browser event handlers are
 * attached only while the view is loaded and a browser is set, so OnLoaded, OnUnloaded and the
 * Browser setter together follow both the view's lifetime and the replacement of the browser.
 * Navigation requested before the browser has initialized is held in pendingAddress and replayed
 * when an initialized browser is assigned. After an initialization error, reload and navigation
 * requests call RetryBrowserSetupCallback instead, and most state changes are sent to the UI
 * thread through the dispatcher service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Hotkey = Client.Application.Hotkey;
using Threading = Telvonex.Core.Threading;
using UIDispatcher = Telvonex.UI.UIDispatcher;

namespace Client.Common.UI.Controls.Web.Private;

class WebBrowserViewModel :
    ViewModelBase,
    IWebBrowserViewModel
{
    /// <summary>
    /// The three commands built here are created once; ReloadPage and OpenDevTools check isLoaded
    /// and Browser themselves each time they run, since their CanExecute is not tied to either.
    /// </summary>
    public WebBrowserViewModel(UIDispatcher.IDispatcherService dispatcherService, Hotkey.IHotkeyService hotkeyService, IRequestEditor requestEditor, BrowserSetup browserSetup, Common.OS.IVirtualKeyboardService virtualKeyboardService)
    {
        BrowserSetup = browserSetup;
        this.dispatcherService = dispatcherService;
        this.hotkeyService = hotkeyService;
        this.requestEditor = requestEditor;
        ReloadPageCommand = new RelayCommand(ReloadPage);
        OpenDevToolsCommand = new RelayCommand(OpenDevTools);
        OpenVirtualKeyboardCommand = new RelayCommand(() => OpenVirtualKeyboard(force: true));
        this.virtualKeyboardService = virtualKeyboardService;
    }

    /// <summary>
    /// Raised on the UI thread with the URL of the frame that began loading, and only while
    /// handlers are registered on the current browser.
    /// </summary>
    public event EventHandler<Threading.EventArgs<string>> FrameLoadStart;

    /// <summary>
    /// Each get builds a new RelayCommand whose CanExecute reads the current Browser, which is
    /// false when Browser is null; the Browser setter raises PropertyChanged for these properties
    /// so bindings fetch fresh instances.
    /// </summary>
    public ICommand ForwardCommand => new RelayCommand(() => Browser?.GoForward(), () => Browser?.CanGoForward ?? false);

    public ICommand BackCommand => new RelayCommand(() => Browser?.GoBack(), () => Browser?.CanGoBack ?? false);

    /// <summary>
    /// Reload stays enabled after an initialization error as long as a retry is possible, so the
    /// button can rebuild the browser instead of reloading a browser that never initialized.
    /// </summary>
    public ICommand ReloadCommand => new RelayCommand(Reload, () => (Browser?.IsBrowserInitialized ?? false) || CanRetryBrowserSetup());

    public IAcsWebBrowser Browser
    {
        get => Get<IAcsWebBrowser>();
        set
        {
            // Handlers are removed from the outgoing browser before it is replaced, so a discarded
            // browser can no longer change this view model's error state.
            if (Browser != null)
                UnregisterBrowserEventHandlers(Browser);

            Set(value);

            // While not loaded nothing is attached here; OnLoaded attaches the handlers later.
            if (Browser != null && this.isLoaded)
                RegisterBrowserEventHandlers(value);

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ForwardCommand)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(BackCommand)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ReloadCommand)));

            // An initialized browser clears internal-error state left from a failed setup and
            // navigates to the pending address, or else to Address. Example: Address is set to URL
            // u before initialization, Navigate stores u in pendingAddress, and a later assignment
            // of an initialized browser queues Navigate(u).
            if (value != null && value.IsBrowserInitialized)
            {
                if (IsInternalError)
                    ClearErrorProperties();

                string urlToNavigate = this.pendingAddress ?? Address;
                if (string.IsNullOrEmpty(urlToNavigate))
                    return;

                dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    Navigate(urlToNavigate);
                });
            }
        }
    }

    public string Address
    {
        get => Get<string>();
        set
        {
            // Every set queues a navigation, whether or not the value changed; Navigate then
            // loads, defers into pendingAddress, or triggers a setup retry.
            Set(value);
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                Navigate(value);
            });
        }
    }

    public BrowserSetup BrowserSetup { get; }

    /// <summary>
    /// These two flags live in BrowserSetup's local storage settings rather than the property bag,
    /// so setting them raises no PropertyChanged from this class.
    /// </summary>
    public bool IsSetThemeEnabled
    {
        get => BrowserSetup.LocalStorageSettings.IsSetThemeEnabled;
        set => BrowserSetup.LocalStorageSettings.IsSetThemeEnabled = value;
    }

    public bool IsSetLanguageEnabled
    {
        get => BrowserSetup.LocalStorageSettings.IsSetLanguageEnabled;
        set => BrowserSetup.LocalStorageSettings.IsSetLanguageEnabled = value;
    }

    public ICommand ReloadPageCommand { get; set; }

    public ICommand OpenDevToolsCommand { get; set; }

    public ICommand OpenVirtualKeyboardCommand { get; set; }

    public Visibility Visibility
    {
        get => Get<Visibility>();
        set => Set(value);
    }

    /// <summary>
    /// IsWebContentVisible derives from this value, so its change is announced too.
    /// </summary>
    public bool HasError
    {
        get => Get<bool>();
        set
        {
            Set(value);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsWebContentVisible)));
        }
    }

    public bool IsNotFound
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsCertificateError
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsInternalError
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// As with HasError, IsWebContentVisible depends on this flag and is notified with it.
    /// </summary>
    public bool IsAuthenticatingThroughProxy
    {
        get => Get<bool>();
        set
        {
            Set(value);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsWebContentVisible)));
        }
    }

    /// <summary>
    /// Web content is hidden while an error or the proxy-authentication overlay is shown.
    /// </summary>
    public bool IsWebContentVisible => !HasError && !IsAuthenticatingThroughProxy;

    /// <summary>
    /// True while the last frame load ended with a 2xx/3xx status;
    /// a load error sets it back to false.
    /// </summary>
    public bool ShowsLoadedContent
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool IsDeveloperOptionsVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public Func<string, bool> OnBeforeBrowseCallback
    {
        get => Get<Func<string, bool>>();
        set => Set(value);
    }

    /// <summary>
    /// Invoked when the browser failed to initialize
    /// (<see cref="IAcsWebBrowser.IsBrowserInitialized"/> is <c>false</c> and an
    /// internal error is shown) and a reload or navigation is requested.
    /// The callback is expected to dispose the current browser instance and
    /// create a fully new one.
    /// </summary>
    public Action RetryBrowserSetupCallback
    {
        get => Get<Action>();
        set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // The flag is raised before handlers are attached so later Browser assignments and the
        // command methods see the loaded state.
        this.isLoaded = true;

        if (Browser != null)
            RegisterBrowserEventHandlers(Browser);

        this.hotkeyService.HotkeyTriggered += OnHotkeyTriggered;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        this.isLoaded = false;

        if (Browser != null)
            UnregisterBrowserEventHandlers(Browser);

        this.hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
    }

    /// <summary>
    /// Runs synchronously at Send priority; with no browser set it does nothing.
    /// </summary>
    public void SetFocus()
    {
        this.dispatcherService.DispatchOnUIThread(() => this.Browser?.Focus(), DispatcherPriority.Send);
    }

    /// <summary>
    /// When no browser is set, the cookie and script helpers return an empty list, false, nothing
    /// or null instead of throwing; a null Address is passed as an empty string.
    /// </summary>
    public async Task<IReadOnlyList<Cookie>> GetCookiesAsync(IReadOnlyList<string> desiredNames)
    {
        if (Browser == null)
            return [];
        return await Browser.GetCookiesAsync(Address ?? string.Empty, desiredNames);
    }

    public bool TrySetCookie(Cookie cookie, string address = null)
    {
        if (Browser == null)
            return false;
        return Browser.TrySetCookie(cookie, address);
    }

    public async Task DeleteCookiesAsync(IReadOnlyList<string> names, Uri url)
    {
        if (Browser == null)
            return;
        await Browser.DeleteCookiesAsync(url?.ToString() ?? string.Empty, names);
    }

    public async Task<string> ExecuteScriptAsync(string script)
    {
        if (Browser == null)
            return null;
        return await Browser.ExecuteScriptAsync(script);
    }

    /// <summary>
    /// Without a request editor the request is left unchanged.
    /// </summary>
    public void PrepareRequest(WebRequest request)
    {
        this.requestEditor?.PrepareRequest(request);
    }

    /// <summary>
    /// Unlike Navigate, nothing is deferred when the browser is not initialized: the URL is logged
    /// and dropped. The proxy overlay is cleared first, even for an empty URL, and Address is
    /// updated later by OnLoadingStateChanged rather than here.
    /// </summary>
    public void ForceNavigate(string url)
    {
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            IsAuthenticatingThroughProxy = false;

            if (string.IsNullOrEmpty(url))
            {
                Log.Warn("ForceNavigate called with a null or empty URL; nothing to navigate to.");
                return;
            }

            // When a setup retry starts, the URL is kept so the rebuilt browser navigates there
            // once it is assigned.
            if (TryRetryBrowserSetup())
            {
                this.pendingAddress = url;
                return;
            }

            if (Browser?.IsBrowserInitialized != true)
            {
                Log.Debug("ForceNavigate skipped — browser not initialized.");
                return;
            }

            ClearErrorProperties();
            Log.Debug($"Force navigating to: {url}");
            Browser.Load(url);
        });
    }

    /// <summary>
    /// The overlay stays up until the load finishes (OnLoadingStateChanged) or fails (OnLoadError
    /// shows an error); on the early exits below it is cleared right away.
    /// </summary>
    public void ReloadAfterProxyAuthentication(string url)
    {
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            if (Browser?.IsBrowserInitialized != true)
            {
                Log.Debug("ReloadAfterProxyAuthentication skipped — browser not initialized.");
                IsAuthenticatingThroughProxy = false;
                return;
            }

            if (string.IsNullOrEmpty(url))
            {
                Log.Warn("ReloadAfterProxyAuthentication called with a null or empty URL; nothing to navigate to.");
                IsAuthenticatingThroughProxy = false;
                return;
            }

            this.clearAuthenticationOverlayWhenLoaded = true;
            ClearErrorProperties();
            Log.Debug($"Reloading after proxy authentication: {url}");
            Browser.Load(url);
        });
    }

    /// <summary>
    /// Dispatched synchronously so the overlay is active when the call returns; while it is active
    /// OnLoadError ignores load errors.
    /// </summary>
    public void BeginProxyAuthentication()
    {
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            ClearErrorProperties();
            IsAuthenticatingThroughProxy = true;
        });
    }

    public void ShowAuthenticationError()
    {
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            IsAuthenticatingThroughProxy = false;
            ShowError();
        });
    }

    /// <summary>
    /// The certificate flag is set even when an error is already shown, although ShowError itself
    /// then does nothing.
    /// </summary>
    public void ShowCertificateError()
    {
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            IsCertificateError = true;
            ShowError();
        });
    }

    /// <summary>
    /// Setting IsInternalError can make CanRetryBrowserSetup true, which is what enables
    /// ReloadCommand after a failed setup.
    /// </summary>
    public void ShowInitializationError()
    {
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            IsInternalError = true;
            ShowError();
            // The toolbar Reload button is bound to ICommand properties that do
            // not notify when the underlying browser's state changes, so push a
            // requery explicitly to make the button re-evaluate CanExecute right
            // away rather than waiting for unrelated PropertyChanged traffic.
            CommandManager.InvalidateRequerySuggested();
        });
    }

    /// <summary>
    /// A pending setup retry takes precedence over reloading the existing browser.
    /// </summary>
    void Reload()
    {
        if (TryRetryBrowserSetup())
            return;
        Browser?.Reload();
    }

    /// <summary>
    /// True only when an internal error is shown, the browser is missing or uninitialized, and a
    /// retry callback exists.
    /// </summary>
    bool CanRetryBrowserSetup() => IsInternalError && Browser?.IsBrowserInitialized != true && RetryBrowserSetupCallback != null;

    /// <summary>
    /// The callback runs synchronously; callers that have an address store it in pendingAddress
    /// after it returns so the next initialized browser picks it up.
    /// </summary>
    bool TryRetryBrowserSetup()
    {
        if (!CanRetryBrowserSetup())
            return false;

        Log.Info("Setting the embedded web browser up from scratch after it failed to initialize.");
        RetryBrowserSetupCallback();
        return true;
    }

    void Navigate(string uri)
    {
        if (TryRetryBrowserSetup())
        {
            this.pendingAddress = uri;
            return;
        }

        // Errors are cleared even when navigation is deferred, so a new request hides the previous
        // error page.
        ClearErrorProperties();

        // Defer the assignment until the browser has initialized; the pending
        // address is navigated to once an initialized browser is set.
        if (Browser?.IsBrowserInitialized != true)
        {
            Log.Debug($"Navigate deferred — browser not initialized. URI: {uri}");
            this.pendingAddress = uri;
            return;
        }

        // Cleared before assigning so a later browser assignment does not replay an older URL.
        this.pendingAddress = null;
        Log.Debug($"Navigate to: {uri}");

        try
        {
            Browser.Address = uri;
            // Forces Back, Forward and Reload to re-evaluate CanExecute.
            CommandManager.InvalidateRequerySuggested();
        }
        catch (Exception ex)
        {
            Log.Error("Could not navigate to the URI. {0}", ex);
        }
    }

    /// <summary>
    /// The proxy overlay flag is left alone; HasError=false also notifies IsWebContentVisible.
    /// </summary>
    void ClearErrorProperties()
    {
        HasError = false;
        IsNotFound = false;
        IsCertificateError = false;
        IsInternalError = false;
    }

    /// <summary>
    /// Sets <see cref="ShowsLoadedContent"/> on the UI thread.
    /// </summary>
    void SetShowsLoadedContent(bool showsLoadedContent)
    {
        this.dispatcherService.DispatchOnUIThread(() => ShowsLoadedContent = showsLoadedContent, DispatcherPriority.Send);
    }

    /// <summary>
    /// Checks run in order: suppressed error texts are ignored outright, a failed reload after
    /// proxy authentication ends the overlay and shows an error, other errors during authentication
    /// are swallowed, and any remaining error shows the error page.
    /// </summary>
    void OnLoadError(object sender, LoadErrorEventArgs e)
    {
        if (e.ErrorText != null && SuppressedNavigationErrors.Contains(e.ErrorText))
            return;

        SetShowsLoadedContent(false);

        if (this.clearAuthenticationOverlayWhenLoaded)
        {
            Log.Warn($"Reload after proxy authentication failed for url {e.Url}: ({e.ErrorText})");
            this.clearAuthenticationOverlayWhenLoaded = false;
            IsAuthenticatingThroughProxy = false;
            ShowError();
            return;
        }

        if (IsAuthenticatingThroughProxy)
        {
            Log.Info($"Suppressing load error while authenticating through proxy: {e.Url} ({e.ErrorText})");
            return;
        }

        Log.Warn($"Browser failed to load url {e.Url}: ({e.ErrorText})");
        ShowError();
    }

    void RegisterBrowserEventHandlers(IAcsWebBrowser browser)
    {
        browser.LoadError += OnLoadError;
        browser.LoadingStateChanged += OnLoadingStateChanged;
        browser.FrameLoadStart += OnFrameLoadStart;
        browser.FrameLoadEnd += OnFrameLoadEnd;
    }

    void UnregisterBrowserEventHandlers(IAcsWebBrowser browser)
    {
        browser.LoadError -= OnLoadError;
        browser.LoadingStateChanged -= OnLoadingStateChanged;
        browser.FrameLoadStart -= OnFrameLoadStart;
        browser.FrameLoadEnd -= OnFrameLoadEnd;
    }

    /// <summary>
    /// Runs synchronously on the UI thread at Send priority. Set with nameof(Address) writes the
    /// backing value directly instead of going through the Address setter, so copying the browser's
    /// address back does not queue another navigation.
    /// </summary>
    void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
    {
        this.dispatcherService.DispatchOnUIThread(() =>
        {
            // Only the end of a load started by ReloadAfterProxyAuthentication removes the
            // overlay.
            if (this.clearAuthenticationOverlayWhenLoaded && !e.IsLoading)
            {
                this.clearAuthenticationOverlayWhenLoaded = false;
                IsAuthenticatingThroughProxy = false;
            }

            Set(Browser?.Address ?? Address, nameof(Address));
            CommandManager.InvalidateRequerySuggested();
        }, DispatcherPriority.Send);
    }

    void OnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
    {
        // Skips the dispatch when nobody listens; the event is read again inside because handlers
        // may change before it runs.
        if (FrameLoadStart != null)
            this.dispatcherService.DispatchOnUIThread(() => FrameLoadStart?.Invoke(this, new Threading.EventArgs<string>(e.Url)), DispatcherPriority.Send);
    }

    /// <summary>
    /// Status codes from 200 to 399 count as loaded content: 304 gives true, while 404 gives false
    /// and then shows the not-found error.
    /// </summary>
    void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
    {
        SetShowsLoadedContent(e.HttpStatusCode >= 200 && e.HttpStatusCode < 400);

        if (e.HttpStatusCode == 404) // i.e. not found
            HandleStatusCodeNotFoundForFrameLoading(e);
    }

    void HandleStatusCodeNotFoundForFrameLoading(FrameLoadEndEventArgs e)
    {
        Log.Info($"Browser got http status 404 at: {e.Url}");
        IsNotFound = true;
        ShowError();
    }

    /// <summary>
    /// Idempotent: once HasError is set, later calls only log. The first call replaces the current
    /// page with a blank page under the error display.
    /// </summary>
    void ShowError()
    {
        if (HasError)
        {
            Log.Debug("ShowError suppressed — error state already active.");
            return;
        }

        HasError = true;

        Browser?.Load(BlankPageUrl);

        Log.Debug($"Property {nameof(HasError)} is set to {HasError}, main frame URL is set to {BlankPageUrl}, error messsage should be displayed.");
    }

    /// <summary>
    /// Hides the developer options panel before reloading; a browser disposed in the meantime is
    /// logged instead of thrown.
    /// </summary>
    void ReloadPage()
    {
        if (Browser == null || !this.isLoaded)
            return;

        IsDeveloperOptionsVisible = false;
        try { Browser.Reload(); }
        catch (ObjectDisposedException exception) { Log.Warn($"Failed to reload page:\n{exception}"); }
    }

    /// <summary>
    /// The checks repeat inside the Background-priority dispatch because the view may unload or the
    /// browser may change before it runs.
    /// </summary>
    void OpenDevTools()
    {
        if (Browser == null || !this.isLoaded)
            return;

        IsDeveloperOptionsVisible = false;

        this.dispatcherService.BeginDispatchOnUIThread(() =>
        {
            if (Browser == null || !this.isLoaded)
                return;

            try { Browser.ShowDevTools(); }
            catch (ObjectDisposedException exception) { Log.Warn($"Could not open browser developer tools console:\n{exception}"); }
        }, DispatcherPriority.Background);
    }

    void OpenVirtualKeyboard(bool force)
    {
        this.virtualKeyboardService.TryShowVirtualKeyboard(force);
    }

    /// <summary>
    /// Toggles the developer options only for the matching hotkey while the view's element is
    /// visible, and only then marks the event handled.
    /// </summary>
    void OnHotkeyTriggered(object sender, Hotkey.HotkeyEventArgs e)
    {
        if (e.Name == Hotkey.Settings.HotkeyName.ShowBrowserDeveloperOptions && View?.Element is FrameworkElement { IsVisible: true })
        {
            IsDeveloperOptionsVisible = !IsDeveloperOptionsVisible;
            e.SetHandled();
        }
    }

    const string BlankPageUrl = "about:blank";
    /// <summary>
    /// Error texts that OnLoadError ignores completely, compared case-insensitively.
    /// </summary>
    static readonly HashSet<string> SuppressedNavigationErrors = new(StringComparer.OrdinalIgnoreCase)
    {
        "OperationCanceled", "ConnectionAborted", "CertificateIsInvalid",
    };
    readonly UIDispatcher.IDispatcherService dispatcherService;
    readonly Hotkey.IHotkeyService hotkeyService;
    readonly IRequestEditor requestEditor;
    readonly Common.OS.IVirtualKeyboardService virtualKeyboardService;
    /// <summary>
    /// Mirrors OnLoaded and OnUnloaded and gates handler registration and the command methods.
    /// </summary>
    bool isLoaded;
    /// <summary>
    /// Last address requested while the browser was uninitialized or being rebuilt; replayed by the
    /// Browser setter.
    /// </summary>
    string pendingAddress;
    /// <summary>
    /// Set by ReloadAfterProxyAuthentication and cleared by whichever comes first, the end of
    /// loading or a load error.
    /// </summary>
    bool clearAuthenticationOverlayWhenLoaded;
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Client.Common.UI.Controls.Web.Private;

namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// Web browser facade that hides WebView2 details behind a small ACS-friendly API.
    /// </summary>
    public interface IAcsWebBrowser : IDisposable
    {
        /// <summary>
        /// Raised when a popup window has opened.
        /// </summary>
        event EventHandler<PopupOpenedEventArgs> OnPopupOpened;

        /// <summary>
        /// Raised when a popup window has closed.
        /// </summary>
        event EventHandler OnPopupClosed;

        /// <summary>
        /// Raised when the user has clicked with the mouse in the web page.
        /// </summary>
        event EventHandler<WebContentClickedEventArgs> WebContentClicked;

        /// <summary>
        /// Raised when full screen should be toggled.
        /// </summary>
        event EventHandler FullScreenToggleRequested;

        /// <summary>
        /// Raised when the value of <see cref="IsBrowserInitialized"/> has changed.
        /// </summary>
        event EventHandler IsBrowserInitializedChanged;

        /// <summary>
        /// Raised when the backing WebView2 browser has been loaded.
        /// </summary>
        event RoutedEventHandler Loaded;

        /// <summary>
        /// Raised when navigation to a new URL has started.
        /// </summary>
        event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        /// <summary>
        /// Raised when the current navigation has ended.
        /// </summary>
        event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        /// <summary>
        /// Raised when loading the current page failed.
        /// </summary>
        event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>
        /// Raised when the Chromium process backing this browser is gone and no
        /// recovery is possible. The host (a tab VM) is expected to discard the
        /// tab and let the user reopen it.
        /// </summary>
        event EventHandler BecameUnusable;

        /// <summary>
        /// Gets a value indicating whether the WebView2 browser has been initialized.
        /// </summary>
        bool IsBrowserInitialized { get; }

        /// <summary>
        /// Reports changes in the loading state of the current page.
        /// </summary>
        event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        /// <summary>
        /// Gets a value indicating whether the browser has been disposed.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Gets a value indicating whether the current page is loading.
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Gets a value indicating whether navigation backward is available.
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// Gets a value indicating whether navigation forward is available.
        /// </summary>
        bool CanGoForward { get; }

        /// <summary>
        /// Gets or sets a value indicating whether popup windows should be embedded in this browser.
        /// </summary>
        bool IsEmbeddingPopups { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the navigation bar should stay visible in embedded popup windows.
        /// </summary>
        bool HasFixedNavigationBar { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the built-in context menu should be enabled.
        /// </summary>
        bool IsContextMenuEnabled { get; set; }

        /// <summary>
        /// Gets or sets the address opened by the browser.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Carries status messages from the browser.
        /// </summary>
        event EventHandler<StatusMessageEventArgs> StatusMessage;

        /// <summary>
        /// Gets the WPF element hosting the browser.
        /// </summary>
        FrameworkElement UnderlyingFrameworkElement { get; }

        /// <summary>
        /// Enables or disables mouse, keyboard, and drag/drop input on the embedded WebView2 host.
        /// Use <c>false</c> for background tabs so the GPU compositor can eventually deschedule the
        /// invisible surface; use <c>true</c> for the active tab.
        /// </summary>
        void SetHostEnabled(bool isEnabled);

        /// <summary>
        /// Starts loading a URL or opens a local HTML file from disk.
        /// </summary>
        /// <param name="url">The URL or file path to open.</param>
        void Load(string url);

        /// <summary>
        /// Reloads the current page.
        /// </summary>
        void Reload();

        /// <summary>
        /// Sets native keyboard focus to the WebView2 host.
        /// </summary>
        /// <returns>True when this call changed native focus.</returns>
        bool Focus();

        /// <summary>
        /// Shows the browser developer tools when they are available.
        /// </summary>
        void ShowDevTools();

        /// <summary>
        /// Navigates to the previous page when navigation backward is available.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Navigates to the next page when navigation forward is available.
        /// </summary>
        void GoForward();

        /// <summary>
        /// Executes a JavaScript script in the current page.
        /// </summary>
        /// <param name="script">The JavaScript script to execute.</param>
        /// <returns>The JSON result returned by WebView2, or an empty string when unavailable.</returns>
        Task<string> ExecuteScriptAsync(string script);

        /// <summary>
        /// Registers a JavaScript snippet to run after the next successful navigation commits, before
        /// any of the page's own scripts run. No-op if the previous successful navigation was already
        /// committed, as the new registration would not take effect until the next navigation.
        /// </summary>
        /// <param name="script">The JavaScript snippet to register.</param>
        Task<string?> AddScriptToExecuteOnDocumentCreatedAsync(string script);

        /// <summary>
        /// Removes a script registered via
        /// <see cref="AddScriptToExecuteOnDocumentCreatedAsync"/>.
        /// </summary>
        /// <param name="scriptId">The id returned by
        /// <see cref="AddScriptToExecuteOnDocumentCreatedAsync"/>.</param>
        void RemoveScriptToExecuteOnDocumentCreated(string scriptId);

        /// <summary>
        /// Renders an HTML document directly via WebView2's
        /// <c>NavigateToString</c> API, bypassing the network layer
        /// (no ACS host route, no proxy override, no header rewrite, no
        /// virtual-host mapping). Used by features that own their content
        /// end-to-end — for example the embedded theme-aware documentation
        /// viewer — where there's no upstream HTTP server to talk to.
        /// </summary>
        /// <param name="htmlContent">Full text/html body to render.</param>
        void NavigateToString(string htmlContent);

        /// <summary>
        /// Returns all cookies sent for the target URL. Returns null if the WebView has not been initialized.
        /// </summary>
        /// <param name="url">Target URL for which the request will be sent.</param>
        /// <param name="desiredNames">The desired names of the cookies. Only cookies from this list will be returned. If null is specified, all cookies will be returned.</param>
        /// <returns>Cookies sent to the target URL.</returns>
        Task<IReadOnlyList<Cookie>?> GetCookiesAsync(string url, IReadOnlyList<string> desiredNames);

        /// <summary>
        /// Sets a cookie for a certain URL. The call will block until the cookie has been set.
        /// </summary>
        /// <param name="cookie">The cookie to set.</param>
        /// <param name="url">URL to set the cookie for. If null the Cookie.Domain is used and will be set for https.</param>
        /// <returns>True if the value was successfully set, false if the WebView has not been initialized.</returns>
        bool TrySetCookie(Cookie cookie, string? url = null);

        /// <summary>
        /// Deletes all cookies with the desired cookie names for the <paramref name="url"/>.
        /// </summary>
        /// <param name="url">URL to delete cookies for. If null no cookies will be deleted.</param>
        /// <param name="names">The desired names of the cookies to delete. If null no cookies will be deleted.</param>
        /// <returns>A task that will be completed when the cookies have been deleted. If the name is not found, the result callback will still be invoked and the task will be completed.</returns>
        /// <remarks>Does not use IO like DeleteAllCookies, hence not static.</remarks>
        Task DeleteCookiesAsync(string? url, IReadOnlyList<string> names);

        /// <summary>
        /// Deletes all cookies for all URLs. The result callback will be invoked when the operation is complete (even if no cookies were deleted).
        /// </summary>
        /// <remarks>Convenient to use to clear profile data when you wish to restart the application.</remarks>
        void DeleteAllCookies();

        /// <summary>
        /// Initializes the browser by reaching out to create the WebView2 instance.
        /// This call returns as soon as initialization has started; use the <see cref="IsBrowserInitializedChanged"/> event to determine when the browser has been initialized.
        /// </summary>
        Task InitializeAsync();

        /// <summary>
        /// Configures the browser handlers. Must be set prior to initialization.
        /// </summary>
        void ConfigureHandlers(Window owner, Guid? tabId, string componentTelemetryName, IWebBrowserViewModel viewModel);
    }
}

/*
 * Hosts an embedded web browser inside a WPF panel and ties it to the panel's lifecycle and data
 * context. Loading the panel creates the browser through the service resolver, wires its events
 * and adds its element to the panel. A new data context either rebinds an initialized browser or
 * builds another, and detaching the behavior tears everything down. Browser events return through
 * the dispatcher to drive the loading and status text, in-page popup navigation, hotspot clicks
 * and full-screen toggling. A failure policy decides whether an unusable browser is discarded,
 * rebuilt, or reported as an error that a later load or retry can recover from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Reconnection;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.UI.UIHelpers;
using Client.ComponentWebTab;
using Client.Configuration.WebPage;
using Client.Properties;
using Client.Tabs;
using Client.Views;
using Client.Views.Tab;
using ViewBase = Client.Views.ViewBase;

namespace Client.Common.UI.Controls.Web.Private.Behaviors
{
    internal class WebViewBehavior : BehaviorBase<Panel>
    {
        /// <summary>
        /// Addresses the browser showed before each popup navigation, oldest first; ClosePopup goes
        /// back to the last one, and CanClosePopup mirrors whether any remain.
        /// </summary>
        private readonly List<string> popupHistory = new List<string>();
        /// <summary>
        /// Guards creating, replacing and disposing webBrowser; every DisposeBrowser call runs
        /// under it, taken directly or inside SetupBrowser.
        /// </summary>
        private readonly object browserLock = new object();
        /// <summary>
        /// Turns a browser failure into one WebBrowserFailureResponse, given whether the failed
        /// browser is still current, whether the panel is loaded, and setupState.
        /// </summary>
        private readonly WebBrowserFailurePolicy failurePolicy = new WebBrowserFailurePolicy();
        private IAcsWebBrowser webBrowser;
        /// <summary>
        /// Progress of the current browser: the state passed to SetupBrowser, Initialized once the
        /// browser reports initialization, Unusable after a failure reported to the user, None
        /// after disposal.
        /// </summary>
        private WebBrowserSetupState setupState;
        /// <summary>
        /// True while a non-empty status text from the browser is on display, and
        /// UpdateLoadingMessage then leaves StatusMessage alone; unlike the IsShowingStatusMessage
        /// property, which only allows such text.
        /// </summary>
        private bool isShowingStatusMessage;
        private IReconnectionService reconnectionService;
        /// <summary>
        /// Asked before any rebuild of an Unusable browser, through CanRebuildBrowser.
        /// </summary>
        private IWebView2EnvironmentHolder environmentHolder;

        /// <summary>
        /// Each read builds a new RelayCommand over ClosePopup.
        /// </summary>
        public ICommand ClosePopupCommand => new RelayCommand(ClosePopup);

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool), typeof(WebViewBehavior), new FrameworkPropertyMetadata(false));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty StatusMessageProperty =
            DependencyProperty.Register("StatusMessage", typeof(string), typeof(WebViewBehavior));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty CanClosePopupProperty =
            DependencyProperty.Register("CanClosePopup", typeof(bool), typeof(WebViewBehavior), new FrameworkPropertyMetadata(false));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsShowingStatusMessageProperty =
            DependencyProperty.Register("IsShowingStatusMessage", typeof(bool), typeof(WebViewBehavior), new FrameworkPropertyMetadata(false));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsShowingLoadingMessageProperty =
            DependencyProperty.Register("IsShowingLoadingMessage", typeof(bool), typeof(WebViewBehavior), new FrameworkPropertyMetadata(true));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsOverridingLoadingMessageProperty =
            DependencyProperty.Register("IsOverridingLoadingMessage", typeof(bool), typeof(WebViewBehavior), new FrameworkPropertyMetadata(true));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsContextMenuEnabledProperty =
            DependencyProperty.Register(nameof(IsContextMenuEnabled), typeof(bool), typeof(WebViewBehavior), new PropertyMetadata(false));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsEmbeddingPopupsProperty =
            DependencyProperty.Register(nameof(IsEmbeddingPopups), typeof(bool), typeof(WebViewBehavior), new PropertyMetadata(true));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty HasFixedNavigationBarProperty =
            DependencyProperty.Register(nameof(HasFixedNavigationBar), typeof(bool), typeof(WebViewBehavior), new PropertyMetadata(false));

        // Reference: https://docs.microsoft.com/en-us/dotnet/framework/wpf/advanced/custom-dependency-properties#defining-a-dependency-property-with-other-common-wpf-patterns
        public static readonly DependencyProperty IsInteractionDisabledProperty =
            DependencyProperty.Register(
                nameof(IsInteractionDisabled),
                typeof(bool),
                typeof(WebViewBehavior),
                new PropertyMetadata(false, OnIsInteractionDisabledChanged));

        /// <summary>
        /// Set true once the browser reports initialization and false after every finished frame
        /// load; separate from the browser's own IsLoading, which UpdateLoadingMessage reads.
        /// </summary>
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        /// <summary>
        /// Text written by UpdateLoadingMessage and OnStatusMessage; empty when there is nothing to
        /// show.
        /// </summary>
        public string StatusMessage
        {
            get => (string)GetValue(StatusMessageProperty);
            set => SetValue(StatusMessageProperty, value);
        }

        /// <summary>
        /// True while popupHistory has entries, which only happens when HasFixedNavigationBar is
        /// false.
        /// </summary>
        public bool CanClosePopup
        {
            get => (bool)GetValue(CanClosePopupProperty);
            set => SetValue(CanClosePopupProperty, value);
        }

        /// <summary>
        /// Switch that lets non-empty browser status texts through; when false, OnStatusMessage
        /// drops them.
        /// </summary>
        public bool IsShowingStatusMessage
        {
            get => (bool)GetValue(IsShowingStatusMessageProperty);
            set => SetValue(IsShowingStatusMessageProperty, value);
        }

        /// <summary>
        /// On by default; when off, no loading text is ever shown.
        /// </summary>
        public bool IsShowingLoadingMessage
        {
            get => (bool)GetValue(IsShowingLoadingMessageProperty);
            set => SetValue(IsShowingLoadingMessageProperty, value);
        }

        /// <summary>
        /// On by default, choosing the generic loading text over the one naming the address.
        /// </summary>
        public bool IsOverridingLoadingMessage
        {
            get => (bool)GetValue(IsOverridingLoadingMessageProperty);
            set => SetValue(IsOverridingLoadingMessageProperty, value);
        }

        /// <summary>
        /// Copied to the browser only in SetupBrowser, so later changes reach a new browser, not
        /// the current one.
        /// </summary>
        public bool IsContextMenuEnabled
        {
            get => (bool)GetValue(IsContextMenuEnabledProperty);
            set => SetValue(IsContextMenuEnabledProperty, value);
        }

        /// <summary>
        /// Copied to the browser in SetupBrowser and again in ReconfigureBrowser.
        /// </summary>
        public bool IsEmbeddingPopups
        {
            get => (bool)GetValue(IsEmbeddingPopupsProperty);
            set => SetValue(IsEmbeddingPopupsProperty, value);
        }

        /// <summary>
        /// Besides being copied to the browser, turns off the popup history kept by OnPopupOpened
        /// and ClosePopup.
        /// </summary>
        public bool HasFixedNavigationBar
        {
            get => (bool)GetValue(HasFixedNavigationBarProperty);
            set => SetValue(HasFixedNavigationBarProperty, value);
        }

        /// <summary>
        /// Unlike the other flags, pushed to the current browser at once through its change
        /// callback, and again after each setup.
        /// </summary>
        public bool IsInteractionDisabled
        {
            get => (bool)GetValue(IsInteractionDisabledProperty);
            set => SetValue(IsInteractionDisabledProperty, value);
        }

        /// <summary>
        /// Handlers are hooked before the IsLoaded check, so a panel that loaded before the
        /// behavior attached still gets a browser through a direct OnLoaded call, and one that
        /// loads later gets it from the event.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.DataContextChanged += OnDataContextChanged;

            environmentHolder = ServiceResolver.Resolve<IWebView2EnvironmentHolder>();

            reconnectionService = ServiceResolver.Resolve<IReconnectionService>();
            reconnectionService.AnyReconnectionStateChanged += OnReconnectionStateChanged;

            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.DataContextChanged -= OnDataContextChanged;

            if (reconnectionService != null)
            {
                reconnectionService.AnyReconnectionStateChanged -= OnReconnectionStateChanged;
            }

            // Drops any Collapsed value set by OnReconnectionStateChanged so the panel's own
            // styles and triggers decide visibility again.
            AssociatedObject.ClearValue(UIElement.VisibilityProperty);

            // Takes the browser and retry callback off the view model only where they are still
            // this behavior's own, so a model already handed to another behavior keeps that one's.
            if (AssociatedObject.DataContext is WebBrowserViewModel webBrowserViewModel)
            {
                ClearOwnBrowser(webBrowserViewModel);
                ClearOwnRetryCallback(webBrowserViewModel);
            }

            lock (browserLock)
            {
                DisposeBrowser();
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread. A browser status text has priority and is never
        /// overwritten here. Otherwise the loading text appears only when IsShowingLoadingMessage
        /// is on, the browser reports loading and the data context is a WebBrowserViewModel; in
        /// every other case, including no browser, StatusMessage becomes empty.
        /// </summary>
        private void UpdateLoadingMessage()
        {
            if (isShowingStatusMessage)
            {
                return;
            }

            if (IsShowingLoadingMessage &&
                (webBrowser?.IsLoading ?? false) &&
                AssociatedObject.DataContext is WebBrowserViewModel webBrowserViewModel)
            {
                // True picks the generic loading resource; false formats the waiting resource with
                // the view model's Address.
                StatusMessage = IsOverridingLoadingMessage
                    ? Resources.WebViewBehavior_Loading
                    : Resources.WebViewBehavior_WaitingOn.FormatUI(webBrowserViewModel.Address);
                return;
            }

            StatusMessage = string.Empty;
        }

        /// <summary>
        /// After a failure reported to the user (Unusable) a fresh browser is built only if the
        /// runtime environment can still be provided. An existing browser is kept, so reloading a
        /// panel does not rebuild it. Otherwise, including after a Discard left webBrowser null, a
        /// new browser is set up.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (setupState == WebBrowserSetupState.Unusable)
            {
                if (!CanRebuildBrowser())
                {
                    return;
                }

                Log.Info("A view whose web browser never became usable is being shown again. Setting a new browser up.");
                SetupBrowser(WebBrowserSetupState.Initializing);
                return;
            }

            if (webBrowser is not null)
            {
                return;
            }

            SetupBrowser(WebBrowserSetupState.Initializing);
        }

        /// <summary>
        /// Subscribed by OnDataContextChanged when the browser element had not loaded yet; it
        /// unhooks itself first so it runs once per subscription, then rebuilds the browser for the
        /// new data context.
        /// </summary>
        private void OnUnderLyingFrameWorkElementLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            webBrowser.UnderlyingFrameworkElement.Loaded -= OnUnderLyingFrameWorkElementLoaded;
            Log.Debug("Retrying browser setup");
            SetupBrowser(WebBrowserSetupState.Initializing);
        }

        /// <summary>
        /// Callers hold browserLock. Every handler SetupBrowser attached is detached before Dispose
        /// so late events from the old browser never reach this behavior, and its element leaves
        /// the panel so a new one can take its place. Resetting setupState to None lets OnLoaded
        /// treat the panel as browserless. With no browser nothing changes, setupState included.
        /// </summary>
        private void DisposeBrowser()
        {
            if (webBrowser is null)
            {
                return;
            }

            if (AssociatedObject.DataContext is WebBrowserViewModel webBrowserViewModel)
            {
                ClearOwnBrowser(webBrowserViewModel);
            }

            webBrowser.IsBrowserInitializedChanged -= OnIsBrowserInitializedChanged;
            webBrowser.BecameUnusable -= OnBrowserBecameUnusable;
            webBrowser.LoadingStateChanged -= OnLoadingStateChanged;
            webBrowser.StatusMessage -= OnStatusMessage;
            webBrowser.FrameLoadStart -= OnFrameLoadStart;
            webBrowser.FrameLoadEnd -= OnFrameLoadEnd;
            webBrowser.OnPopupOpened -= OnPopupOpened;
            webBrowser.OnPopupClosed -= OnPopupClosed;
            webBrowser.FullScreenToggleRequested -= OnFullScreenToggleRequested;
            webBrowser.WebContentClicked -= OnWebContentClicked;
            AssociatedObject.Children.Remove(webBrowser.UnderlyingFrameworkElement);
            webBrowser.Dispose();
            webBrowser = null;
            setupState = WebBrowserSetupState.None;
        }

        /// <summary>
        /// Always disposes the current browser first, so at most one exists per behavior. Without a
        /// window nothing is built and setupState keeps its value. The state is Initializing for
        /// first and user-requested setups and Reinitializing for a replacement after failure, and
        /// it is what the failure policy sees if this browser fails too.
        /// </summary>
        private void SetupBrowser(WebBrowserSetupState state)
        {
            lock (browserLock)
            {
                DisposeBrowser();

                var window = Window.GetWindow(AssociatedObject);
                if (window is null)
                {
                    return;
                }

                setupState = state;

                // Fallback setup with all local storage flags off, used when the data context
                // carries no browser view model.
                var setup = new BrowserSetup(new LocalStorageSettings());
                if (AssociatedObject.DataContext is IWebBrowserViewModel webBrowserViewModel)
                {
                    setup = webBrowserViewModel.BrowserSetup;
                }

                // The chosen setup is passed as a resolution parameter for the new browser.
                webBrowser = ServiceResolver.WithParameters(setup).Resolve<IAcsWebBrowser>();

                var tabViewModel = DataBindingHelper.FindDataContextParent<ITabViewModel>(AssociatedObject);

                // The view model gets RetryBrowserSetup as its retry callback and supplies the
                // first address; the browser itself is handed to it only once initialized, in
                // OnIsBrowserInitializedChanged.
                if (AssociatedObject.DataContext is IWebBrowserViewModel browserViewModel)
                {
                    webBrowser.ConfigureHandlers(window, tabViewModel?.TabId, ComponentViewModelTelemetryNameOrDefault(), browserViewModel);
                    browserViewModel.RetryBrowserSetupCallback = RetryBrowserSetup;
                    webBrowser.Address = browserViewModel.Address;
                }
                else
                {
                    webBrowser.ConfigureHandlers(window, tabViewModel?.TabId, ComponentViewModelTelemetryNameOrDefault(), null);
                }

                webBrowser.IsEmbeddingPopups = IsEmbeddingPopups;
                webBrowser.HasFixedNavigationBar = HasFixedNavigationBar;
                webBrowser.IsContextMenuEnabled = IsContextMenuEnabled;

                webBrowser.IsBrowserInitializedChanged += OnIsBrowserInitializedChanged;
                webBrowser.BecameUnusable += OnBrowserBecameUnusable;
                webBrowser.LoadingStateChanged += OnLoadingStateChanged;
                webBrowser.StatusMessage += OnStatusMessage;
                webBrowser.FrameLoadStart += OnFrameLoadStart;
                webBrowser.FrameLoadEnd += OnFrameLoadEnd;
                webBrowser.OnPopupOpened += OnPopupOpened;
                webBrowser.OnPopupClosed += OnPopupClosed;
                webBrowser.FullScreenToggleRequested += OnFullScreenToggleRequested;
                webBrowser.WebContentClicked += OnWebContentClicked;

                // The element joins the panel before InitializeAsync starts; the returned task is
                // not awaited but passed to CrashOnFaulted.
                AssociatedObject.Children.Add(webBrowser.UnderlyingFrameworkElement);
                webBrowser.InitializeAsync().CrashOnFaulted();

                // Applies an IsInteractionDisabled value set while no browser existed.
                ApplyInteractionDisabled(IsInteractionDisabled);
            }
        }

        /// <summary>
        /// The lock covers only the null check and queueing, so the queued work checks webBrowser
        /// again. With a fixed navigation bar no history is kept and nothing happens. Otherwise the
        /// browser navigates back to the last recorded address, that address leaves the history,
        /// and CanClosePopup turns false once it is empty.
        /// </summary>
        private void ClosePopup()
        {
            lock (browserLock)
            {
                if (webBrowser is null)
                {
                    return;
                }

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (HasFixedNavigationBar)
                    {
                        return;
                    }

                    string popupAddress = popupHistory.LastOrDefault();
                    if (popupAddress is null)
                    {
                        return;
                    }

                    if (webBrowser is null)
                    {
                        return;
                    }

                    webBrowser.Address = popupAddress;

                    popupHistory.Remove(popupAddress);
                    CanClosePopup = popupHistory.Any();
                }));
            }
        }

        /// <summary>
        /// Records the current address before navigating the same browser to the popup's address,
        /// so ClosePopup can return. The browser is captured so that a popup from a browser
        /// replaced before the queued work runs is dropped.
        /// </summary>
        private void OnPopupOpened(object sender, PopupOpenedEventArgs e)
        {
            lock (browserLock)
            {
                if (webBrowser is null)
                {
                    return;
                }

                var openedBrowser = webBrowser;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (webBrowser is null || webBrowser != openedBrowser)
                    {
                        return;
                    }

                    // With a fixed navigation bar the popup still opens, but no way back is
                    // recorded.
                    if (!HasFixedNavigationBar)
                    {
                        popupHistory.Add(webBrowser.Address);
                        CanClosePopup = popupHistory.Any();
                    }

                    webBrowser.Address = e.Address;
                }));
            }
        }

        /// <summary>
        /// A popup closed by the page takes the same path as the close command.
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs e)
        {
            ClosePopup();
        }

        private void OnFullScreenToggleRequested(object sender, EventArgs e)
        {
            ServiceResolver.Resolve<Tabs.Main.FullScreen.IMainWindowFullScreenService>().ToggleFullScreen();
        }

        /// <summary>
        /// A left click in the web page of a view that has a layout item and is not in the hotspot
        /// makes that view the hotspot as a manual click. Every click, with any button, is then
        /// raised as a routed WebContentClickRoutedEventArgs on the panel.
        /// </summary>
        private void OnWebContentClicked(object sender, WebContentClickedEventArgs e)
        {
            // simple left click handling for stream layouts (to support hotspot)
            if (AssociatedObject is null)
            {
                return;
            }

            if (e.Button == MouseButton.Left)
            {
                // hot spot behavior
                var viewBase = DataBindingHelper.FindDataContextParent<ViewBase>(AssociatedObject);
                if (viewBase is { IsInHotSpot: false, LayoutItem: not null })
                {
                    // click occurred in webpage area of video layout. update hotspot
                    ServiceResolver.Resolve<IHotSpotService>().UpdateHotspot(viewBase.LayoutItem, HotspotSource.ManualClick, null, viewBase.IsPlaybackMode, null, false);
                }
            }

            AssociatedObject.RaiseEvent(new WebContentClickRoutedEventArgs(AssociatedObject, e.Button, e.ClickCount, e.IsTouch));
        }

        /// <summary>
        /// Collapses the panel while the aggregated reconnection state is anything but Connected,
        /// and undoes that once it is.
        /// </summary>
        private void OnReconnectionStateChanged(object sender, ReconnectionStateEventArgs e)
        {
            // Dispatch on UI thread
            ServiceResolver.Resolve<IDispatcherService>().BeginDispatchOnUIThread(new Action(() =>
            {
                if (AssociatedObject is null)
                {
                    return;
                }

                // Cannot just be set to Visible because of existing triggers for MachineErrorCode
                if (e.AggregatedReconnectionState == ReconnectionState.Connected)
                {
                    AssociatedObject.ClearValue(UIElement.VisibilityProperty);
                }
                else
                {
                    AssociatedObject.Visibility = Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// The old model first loses the retry callback and browser if they are this behavior's
        /// own. Nothing more happens unless the panel is loaded, the new context is a
        /// WebBrowserViewModel and a browser element exists; a browserless panel gets one from
        /// OnLoaded instead. An unloaded element defers the rebuild to its Loaded event, an
        /// initialized browser is reused, and a loaded but uninitialized one is set up again after
        /// the lock is released.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.OldValue is IWebBrowserViewModel oldModel)
            {
                ClearOwnRetryCallback(oldModel);
            }

            if (eventArgs.OldValue is WebBrowserViewModel webBrowserViewModel)
            {
                ClearOwnBrowser(webBrowserViewModel);
            }

            lock (browserLock)
            {
                if (AssociatedObject?.IsLoaded != true || AssociatedObject.DataContext is not WebBrowserViewModel || webBrowser?.UnderlyingFrameworkElement is null)
                {
                    return;
                }

                if (!webBrowser.UnderlyingFrameworkElement.IsLoaded)
                {
                    webBrowser.UnderlyingFrameworkElement.Loaded += OnUnderLyingFrameWorkElementLoaded;
                    return;
                }
                else if (webBrowser.IsBrowserInitialized)
                {
                    ReconfigureBrowser();
                    return;
                }
            }

            SetupBrowser(WebBrowserSetupState.Initializing);
        }

        /// <summary>
        /// Rebinds a live browser to the new view model without recreating it: handlers and popup
        /// flags are reapplied, the popup history is emptied with CanClosePopup false, then the
        /// model receives the retry callback and the browser.
        /// </summary>
        private void ReconfigureBrowser()
        {
            var viewModel = AssociatedObject.DataContext as WebBrowserViewModel;
            if (viewModel is null)
            {
                return;
            }

            var window = Window.GetWindow(AssociatedObject);
            var tabViewModel = DataBindingHelper.FindDataContextParent<ITabViewModel>(AssociatedObject);

            webBrowser.ConfigureHandlers(window, tabViewModel?.TabId, ComponentViewModelTelemetryNameOrDefault(), viewModel);
            webBrowser.IsEmbeddingPopups = IsEmbeddingPopups;
            webBrowser.HasFixedNavigationBar = HasFixedNavigationBar;
            popupHistory.Clear();
            CanClosePopup = false;

            viewModel.RetryBrowserSetupCallback = RetryBrowserSetup;
            viewModel.Browser = webBrowser;
        }

        /// <summary>
        /// Marks the setup Initialized even when the data context is not a WebBrowserViewModel;
        /// only with such a model is the browser handed over and IsLoading raised, the latter
        /// through the dispatcher because a dependency property is set on its owner's thread.
        /// </summary>
        private void OnIsBrowserInitializedChanged(object sender, EventArgs e)
        {
            setupState = WebBrowserSetupState.Initialized;

            WebBrowserViewModel viewModel = AssociatedObject.DataContext as WebBrowserViewModel;
            if (viewModel is null)
            {
                return;
            }

            if (webBrowser is not null)
            {
                viewModel.Browser = webBrowser;

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsLoading = true;
                }));
            }
        }

        /// <summary>
        /// The failing browser is taken from sender before dispatching, so AdvanceFailedBrowser can
        /// tell whether it is still current when the queued work runs.
        /// </summary>
        private void OnBrowserBecameUnusable(object sender, EventArgs e)
        {
            var failedBrowser = sender as IAcsWebBrowser;
            Dispatcher.BeginInvoke(new Action(() => AdvanceFailedBrowser(failedBrowser)));
        }

        /// <summary>
        /// Runs on the dispatcher; a detached behavior does nothing. Discard drops the browser of
        /// an unloaded panel, and OnLoaded builds a new one when it loads. Replace builds a new
        /// browser in Reinitializing state. ReportToUser marks the setup Unusable and asks the view
        /// model to show its initialization error; from there only OnLoaded or RetryBrowserSetup
        /// rebuild.
        /// </summary>
        private void AdvanceFailedBrowser(IAcsWebBrowser failedBrowser)
        {
            var panel = AssociatedObject;
            if (panel is null)
            {
                return;
            }

            // isCurrentBrowser is false for a null sender or for a browser already replaced.
            var response = failurePolicy.Decide(
                isCurrentBrowser: failedBrowser is not null && webBrowser == failedBrowser,
                isViewLoaded: panel.IsLoaded,
                setupState: setupState);

            switch (response)
            {
                case WebBrowserFailureResponse.Discard:
                    Log.Warn("The web browser became unusable while its view was not loaded. Letting go of it so that the view sets a new one up once it is.");
                    lock (browserLock)
                    {
                        DisposeBrowser();
                    }
                    break;
                case WebBrowserFailureResponse.Replace:
                    Log.Warn("The web browser became unusable. Setting it up once more.");
                    SetupBrowser(WebBrowserSetupState.Reinitializing);
                    break;
                case WebBrowserFailureResponse.ReportToUser:
                    Log.Error("The web browser failed to initialize twice in a row. Showing the error page.");
                    setupState = WebBrowserSetupState.Unusable;
                    (panel.DataContext as IWebBrowserViewModel)?.ShowInitializationError();
                    break;
                case WebBrowserFailureResponse.Ignore:
                default:
                    Log.Debug($"Ignoring an unusable web browser reported in state {setupState}.");
                    break;
            }
        }

        /// <summary>
        /// Handed to the view model as RetryBrowserSetupCallback. Acts only after a failure was
        /// reported to the user and only if the runtime environment can still be provided; in any
        /// other state the request is logged and ignored.
        /// </summary>
        private void RetryBrowserSetup()
        {
            if (setupState != WebBrowserSetupState.Unusable)
            {
                Log.Debug($"Ignoring a web browser setup retry asked for in state {setupState}.");
                return;
            }

            if (!CanRebuildBrowser())
            {
                return;
            }

            Log.Info("Setting the web browser up from scratch at the user's request.");
            SetupBrowser(WebBrowserSetupState.Initializing);
        }

        /// <summary>
        /// Gate shared by OnLoaded and RetryBrowserSetup: no rebuild once the environment holder
        /// cannot provide an environment.
        /// </summary>
        private bool CanRebuildBrowser()
        {
            if (environmentHolder.CanProvideEnvironment)
            {
                return true;
            }

            Log.Debug("Not rebuilding an unusable web browser: the embedded web browser runtime is beyond recovery.");
            return false;
        }

        /// <summary>
        /// Delegates compare equal when they share target and method, so a fresh Action over this
        /// instance's RetryBrowserSetup matches the callback this behavior assigned, while one set
        /// by another behavior is left alone.
        /// </summary>
        private void ClearOwnRetryCallback(IWebBrowserViewModel model)
        {
            if (model.RetryBrowserSetupCallback == new Action(RetryBrowserSetup))
            {
                model.RetryBrowserSetupCallback = null;
            }
        }

        /// <summary>
        /// Same ownership rule for the browser: the model's Browser is cleared only if it is this
        /// behavior's current one.
        /// </summary>
        private void ClearOwnBrowser(WebBrowserViewModel model)
        {
            if (model.Browser == webBrowser)
            {
                model.Browser = null;
            }
        }

        /// <summary>
        /// LoadingStateChanged and FrameLoadStart only recompute the text, on the dispatcher
        /// thread.
        /// </summary>
        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateLoadingMessage();
            }));
        }

        private void OnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateLoadingMessage();
            }));
        }

        /// <summary>
        /// A finished frame load clears IsLoading before recomputing the text.
        /// </summary>
        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                IsLoading = false;
                UpdateLoadingMessage();
            }));
        }

        /// <summary>
        /// An empty value ends any status display and lets the loading text return. A non-empty
        /// value is shown, and then outranks the loading text, only when IsShowingStatusMessage
        /// allows it; otherwise it is dropped.
        /// </summary>
        private void OnStatusMessage(object sender, StatusMessageEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (string.IsNullOrEmpty(e.Value))
                {
                    isShowingStatusMessage = false;
                    UpdateLoadingMessage();
                }
                // Don't show status message notifications (mouse over, focus, etc.)
                else if (IsShowingStatusMessage)
                {
                    // A click could have occurred and focus was changed (since can't control tab order via web page)
                    // Override the loading message, otherwise the user would be left wondering why the "loading message" is visible
                    isShowingStatusMessage = true;
                    StatusMessage = e.Value;
                }
            }));
        }

        /// <summary>
        /// Searches the panel's data-context ancestors in a fixed order, web page configuration,
        /// web tab, then web page view model, and returns the first match's TelemetryName, which
        /// may itself be null; null when none is found.
        /// </summary>
        private string ComponentViewModelTelemetryNameOrDefault()
        {
            ComponentWebPageConfigurationViewModel webPageSettingsModel =
                DataBindingHelper.FindDataContextParent<ComponentWebPageConfigurationViewModel>(AssociatedObject);

            if (webPageSettingsModel is not null)
            {
                return webPageSettingsModel.TelemetryName;
            }

            ComponentWebTabViewModel tabModel = DataBindingHelper.FindDataContextParent<ComponentWebTabViewModel>(AssociatedObject);

            if (tabModel is not null)
            {
                return tabModel.TelemetryName;
            }

            ComponentWebPageViewModel pageModel = DataBindingHelper.FindDataContextParent<ComponentWebPageViewModel>(AssociatedObject);
            return pageModel?.TelemetryName;
        }

        /// <summary>
        /// Static change callback of IsInteractionDisabledProperty, routing the new value to the
        /// instance.
        /// </summary>
        private static void OnIsInteractionDisabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WebViewBehavior)d).ApplyInteractionDisabled((bool)e.NewValue);
        }

        /// <summary>
        /// Before a browser exists the value only waits in the property until SetupBrowser applies
        /// it. The host is enabled exactly when interaction is not disabled.
        /// </summary>
        private void ApplyInteractionDisabled(bool isDisabled)
        {
            if (webBrowser is null)
            {
                return;
            }

            webBrowser.SetHostEnabled(!isDisabled);
        }
    }
}

/*
 * Hosts a Chromium browser inside a WPF Panel. On load, once the panel is in a window, it creates
 * the browser once, points it at the data context's view frame URI and adds it to the panel. It
 * hands the browser to the WebViewModel data context when the browser finishes initializing, or
 * when the data context changes after both controls have loaded. It relays browser status text to
 * the StatusMessage property. On detach, it clears the model's reference, unhooks the events and
 * disposes the browser.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using CefSharp;
using CefSharp.Wpf;

namespace Client.Views.Web.Private
{
  using System.Windows.Input;
  using Client.Common.UI.Controls.Web.Private.Handlers;

  internal class WebViewBehavior : BehaviorBase<Panel>
  {
    /// <summary>
    /// This is a dependency property, so it must be set on the behavior's dispatcher thread, which
    /// is why OnStatusMessage marshals the value there.
    /// </summary>
    private static readonly DependencyProperty StatusMessageProperty = DependencyProperty.Register(nameof(StatusMessage), typeof(string), typeof(WebViewBehavior));

    private readonly ICustomRequesthandler requestHandler;
    private readonly ICustomDownloadhandler downloadHandler;
    private ChromiumWebBrowser webBrowser;

    public WebViewBehavior()
    {
      requestHandler = ServiceResolver.Resolve<ICustomRequesthandler>();
      downloadHandler = ServiceResolver.Resolve<ICustomDownloadhandler>();
    }

    public string StatusMessage
    {
      get
      {
        return (string)GetValue(StatusMessageProperty);
      }
      set
      {
        SetValue(StatusMessageProperty, value);
      }
    }

    protected override void Initialize()
    {
      base.Initialize();

      AssociatedObject.Loaded += OnLoaded;
      AssociatedObject.DataContextChanged += OnDataContextChanged;
      if (AssociatedObject.IsLoaded)
      {
        // A panel that is already loaded will not raise Loaded again, so creation is triggered
        // here directly.
        OnLoaded(this, new RoutedEventArgs());
      }
    }

    protected override void Uninitialize()
    {
      base.Uninitialize();
      AssociatedObject.Loaded -= OnLoaded;
      AssociatedObject.DataContextChanged -= OnDataContextChanged;

      if (AssociatedObject.DataContext is WebViewModel webView)
      {
        // The model is cleared before disposal, so it does not keep the browser that is about to
        // be disposed.
        webView.WebBrowser = null;
      }

      if (webBrowser == null)
      {
        return;
      }

      webBrowser.IsBrowserInitializedChanged -= OnIsBrowserInitializedChanged;
      webBrowser.LoadingStateChanged -= OnLoadingStateChanged;
      webBrowser.StatusMessage -= OnStatusMessage;

      webBrowser?.Dispose();
      webBrowser = null;
    }

    private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      // Loaded can fire more than once, so the browser is created only once per attachment.
      if (webBrowser != null)
      {
        return;
      }

      var window = Window.GetWindow(AssociatedObject);
      // Without a window nothing is created, and a later Loaded tries again.
      if (window == null)
        return;

      requestHandler.Owner = window;

      webBrowser = new ChromiumWebBrowser
      {
        SnapsToDevicePixels = true,
        RequestHandler = requestHandler,
        DownloadHandler = downloadHandler,
        AllowDrop = true,
        BrowserSettings = new BrowserSettings
        {
          FileAccessFromFileUrls = CefState.Disabled,
          Javascript = CefState.Enabled,
          JavascriptAccessClipboard = CefState.Enabled,
          JavascriptDomPaste = CefState.Enabled,
          UniversalAccessFromFileUrls = CefState.Disabled,
          WebGl = CefState.Enabled,
          JavascriptCloseWindows = CefState.Enabled,
          JavascriptOpenWindows = CefState.Enabled
        }
      };

      // If the data context is not yet a WebViewModel, no address is set here.
      // OnDataContextChanged or OnIsBrowserInitializedChanged picks it up later.
      if (AssociatedObject.DataContext is WebViewModel context && context.ViewFrame != null)
      {
        webBrowser.Address = context.ViewFrame.Uri;
      }

      webBrowser.IsBrowserInitializedChanged += OnIsBrowserInitializedChanged;
      webBrowser.LoadingStateChanged += OnLoadingStateChanged;
      webBrowser.StatusMessage += OnStatusMessage;
      AssociatedObject.Children.Add(webBrowser);
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Before both are loaded, OnLoaded and OnIsBrowserInitializedChanged handle the data context
      // instead.
      if (webBrowser?.IsLoaded != true || AssociatedObject?.IsLoaded != true)
      {
        return;
      }

      var webView = AssociatedObject.DataContext as WebViewModel;
      if (webView == null)
      {
        return;
      }

      webBrowser.Address = webView.ViewFrame.Uri;
      webView.WebBrowser = webBrowser;
    }

    private void OnStatusMessage(object sender, StatusMessageEventArgs e)
    {
      if (sender is ChromiumWebBrowser browser)
      {
        browser.Dispatcher?.BeginInvoke(new System.Action(() => { StatusMessage = e.Value; }));
      }
    }

    private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
    {
      // Running at ContextIdle lets WPF recheck every command's CanExecute after the page's
      // loading state changes.
      Dispatcher.BeginInvoke(new System.Action(CommandManager.InvalidateRequerySuggested), System.Windows.Threading.DispatcherPriority.ContextIdle);
    }

    private void OnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Only the switch to initialized is acted on. Losing initialization leaves the model's
      // reference in place.
      if (sender == null || (bool)e.NewValue == false)
      {
        return;
      }

      var webView = AssociatedObject.DataContext as WebViewModel;
      if (webView == null)
      {
        return;
      }

      webView.WebBrowser = (ChromiumWebBrowser)sender;
    }
  }
}

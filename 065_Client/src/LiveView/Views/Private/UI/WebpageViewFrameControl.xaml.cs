/*
 * Hosts a Chromium browser inside a live-view frame and keeps it pointed at the frame's configured
 * address. The browser is built on Loaded with injected request and download handlers and added to
 * the grid, then unhooked and disposed on Unloaded, so Browser is null outside that span.
 * Navigation goes through Navigate, which moves to the UI thread and records LastUri, and the
 * frame's Updated event, browser initialization and InitViewFrame all call it. Loading-state
 * changes copy the browser's address back into LastUri and requery the back, forward and home
 * commands.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Views.Web;
using CefSharp;
using CefSharp.Wpf;
using Telvonex.DependencyInjection;
using Client.Common.UI.Controls.Web.Private.Handlers;

namespace Client.LiveView.Views.Private.UI
{
	public partial class WebpageViewFrameControl : IViewFrameControl
	{
		/// <summary>
		/// Resolved once per control in the constructor, and the same handlers are reused by every
		/// browser built on Loaded; the request handler's Owner is reset to the host window each
		/// time.
		/// </summary>
		private readonly ICustomRequesthandler requestHandler;
		private readonly ICustomDownloadhandler downloadHandler;
		private WebpageViewFrameViewModel webpageViewFrameViewModel;

		public WebpageViewFrameControl()
		{
			InitializeComponent();

			requestHandler = ServiceResolver.Resolve<ICustomRequesthandler>();
			downloadHandler = ServiceResolver.Resolve<ICustomDownloadhandler>();
		}

		public System.Uri LastUri
		{
			get => (Uri) GetValue(LastUriProperty);
			set => SetValue(LastUriProperty, value);
		}

		public bool IsStreamingPaused
		{
			get => false;
			set { }
		}

		public IViewFrameControl ChildViewFrameControl => this;

		private ChromiumWebBrowser Browser { get; set; }

		private WebpageViewFrame WebpageViewFrame => (WebpageViewFrame) webpageViewFrameViewModel.ViewFrame;

		public void InitViewFrame() => Reload();

		private void Navigate(Uri uri)
		{
			// Called off the UI thread, it re-enters itself synchronously through
			// Dispatcher.Invoke and returns, because LastUri and Browser belong to the UI thread.
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					Navigate(uri);
				});
				return;
			}

			try
			{
				LastUri = uri;
				Browser.Address = uri.ToString();
				// Makes WPF re-run the CanExecute handlers below so the back, forward and home
				// commands reflect the new address.
				CommandManager.InvalidateRequerySuggested();
			}
			catch (ObjectDisposedException ex)
			{
				Log.Error("Could not navigate to the URI, {0}" + ex);
			}
			catch (InvalidOperationException ex)
			{
				Log.Error("Could not navigate to the URI, {0}" + ex);
			}
			catch (SecurityException ex)
			{
				Log.Error("Could not navigate to the URI, {0}" + ex);
			}
		}

		/// <summary>
		/// Replays the last recorded address, not the frame's configured one.
		/// </summary>
		private void Reload() => Navigate(LastUri);

		private void WebpageViewFrameControl_Loaded(object sender, RoutedEventArgs e)
		{
			// DataContext must already be a WebpageViewFrameViewModel here, or the cast throws.
			webpageViewFrameViewModel = (WebpageViewFrameViewModel) DataContext;

			//Find the parent window
			var window = Window.GetWindow(this);
			requestHandler.Owner = window;

			// A new browser is built on each load because Unloaded disposes the previous one.
			Browser = new ChromiumWebBrowser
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

			Browser.LoadingStateChanged += OnLoadingStateChanged;
			Browser.IsBrowserInitializedChanged += OnIsBrowserInitializedChanged;

			webBrowserGrid.Children.Add(Browser);

			//Register event handlers
			WebpageViewFrame.Updated += WebpageViewFrame_Updated;
		}

		private void OnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var isBrowserInitialized = (bool) e.NewValue;
			// Only the change to initialized triggers loading LastUri.
			if (!isBrowserInitialized)
			{
				return;
			}

			Reload();
		}

		private void WebpageViewFrameControl_Unloaded(object sender, RoutedEventArgs e)
		{
			//Un-register event handlers
			if (WebpageViewFrame != null) WebpageViewFrame.Updated -= WebpageViewFrame_Updated;

			if (Browser != null)
			{
				//	Unhook the loading state changed callback
				Browser.LoadingStateChanged -= OnLoadingStateChanged;

				Browser.IsBrowserInitializedChanged -= OnIsBrowserInitializedChanged;

				webBrowserGrid.Children.Remove(Browser);
				Browser?.Dispose();
				Browser = null;
			}
		}

		private void WebpageViewFrame_Updated(object sender, EventArgs e)
		{
			try
			{
				Navigate(new Uri(WebpageViewFrame.Uri));
			}
			catch (UriFormatException ex)
			{
				Log.Warn("Trying to navigate to a malformed uri. {0}", ex);
			}
		}

		private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
			{
				// Runs later at ContextIdle, so Browser may already be null after Unloaded;
				// LastUri is then left unchanged.
				LastUri = Browser != null ? new Uri(Browser.Address) : LastUri;
				CommandManager.InvalidateRequerySuggested();
			} ));
		}

		private void CanExecuteNavigateBack(object sender, CanExecuteRoutedEventArgs e)
		{
			// Returning without setting CanExecute leaves the command disabled while no browser
			// exists.
			if (Browser == null) return;
			e.CanExecute = Browser.CanGoBack;
		}

		private void ExecuteNavigateBack(object sender, ExecutedRoutedEventArgs e)
		{
			Browser.Back();
		}

		private void CanExecuteNavigateForward(object sender, CanExecuteRoutedEventArgs e)
		{
			if (Browser == null) return;
			e.CanExecute = Browser.CanGoForward;
		}

		private void ExecuteNavigateForward(object sender, ExecutedRoutedEventArgs e)
		{
			Browser.Forward();
		}

		private void CanExecuteNavigateHome(object sender, CanExecuteRoutedEventArgs e)
		{
			if (Browser?.Address == null || WebpageViewFrame == null) return;
			var current = new Uri(Browser.Address);
			if (!Uri.TryCreate(WebpageViewFrame.Uri, UriKind.Absolute, out var home)) return;
			e.CanExecute = Uri.Compare(
				current, home,
				UriComponents.Path | UriComponents.Query | UriComponents.NormalizedHost,
				UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) != 0;
		}

		private void ExecuteNavigateHome(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The configured string is parsed on each use, and a malformed value is logged
				// instead of navigating.
				var path = WebpageViewFrame.Uri;
				var absolutePath = new Uri(path);
				Navigate(absolutePath);
			}
			catch (UriFormatException ex)
			{
				Log.Warn("Trying to navigate to a malformed URI. {0}", ex);
			}
		}

		public static readonly DependencyProperty LastUriProperty = DependencyProperty.Register(
			"LastUri",
			typeof(Uri),
			typeof(WebpageViewFrameControl),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
	}
}

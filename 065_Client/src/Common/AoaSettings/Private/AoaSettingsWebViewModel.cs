/*
 * Steps a dialog through a list of cameras. Each camera's device web page is shown through a proxy
 * endpoint opened for its device and server, at a relative path taken from the first camera. Two
 * browser view models are kept in a two-slot list, one displayed and one preloaded for the next
 * camera, so a step forward swaps slots instead of building a new view. Changing
 * SelectedCameraIndex drives all navigation, and the Next and Back commands only step it within
 * range. Hotkey listening is tied to the owner window between load and unload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.WebProxy.ProxyEndpointListener;
using Client.Application.Hotkey;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using Client.DeviceWeb;
using JetBrains.Annotations;

namespace Client.Common.AoaSettings.Private {
	[UsedImplicitly]
	internal sealed class AoaSettingsWebViewModel : DialogViewModelBase, IAoaSettingsWebViewModel {
		private readonly IKeyboardService keyboardService;
		private readonly IWebBrowserEndpointService webBrowserEndpointService;

		private readonly Func<IDeviceWebRequestEditor> deviceWebRequestEditorProvider;
		private readonly Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> browserViewModelProvider;

		/// <summary>
		/// Taken from the first camera only and resolved against every camera's proxy address; it
		/// is an empty relative URI when the list is empty.
		/// </summary>
		private readonly Uri relativeScenarioUri;
		/// <summary>
		/// The slot (0 or 1) in WebBrowserViewModels that holds the displayed view; the other slot
		/// is the buffer.
		/// </summary>
		private int currentWebViewIndex;

		public AoaSettingsWebViewModel([System.Diagnostics.CodeAnalysis.NotNull, ItemNotNull] List<AoaSettingsWebParameters> parameters,
				Func<IRequestEditor, BrowserSetup, IWebBrowserViewModel> browserViewModelProvider,
				IWebBrowserEndpointService webBrowserEndpointService,
				Func<IDeviceWebRequestEditor> deviceWebRequestEditorProvider,
				IKeyboardService keyboardService) {
			this.keyboardService = keyboardService;
			this.webBrowserEndpointService = webBrowserEndpointService;
			this.deviceWebRequestEditorProvider = deviceWebRequestEditorProvider;
			this.browserViewModelProvider = browserViewModelProvider;

			CameraList = new ConcurrentObservableCollection<AoaSettingsWebParameters>();

			AoaSettingsWebParameters firstCamera = parameters.FirstOrDefault();
			// With an empty list the title falls back to "No cameras" and no view is ever created,
			// because SelectedCameraIndex is never set.
			Title = firstCamera?.Title ?? "No cameras";
			relativeScenarioUri = firstCamera?.RelativeScenarioUri ?? new Uri(string.Empty, UriKind.Relative);

			foreach (var parameter in parameters) {
				CameraList.Add(parameter);
			}

			// Two null slots must exist up front, because the current and cached properties index
			// slots 0 and 1 directly.
			WebBrowserViewModels = new ConcurrentObservableCollection<IWebBrowserViewModel> { null, null };
			BackCommand = new RelayCommand(NavigateBack, () => SelectedCameraIndex > 0);
			NextCommand = new RelayCommand(NavigateNext, () => SelectedCameraIndex < CameraList.Count() - 1);
			// This guard is needed because the setter indexes CameraList[value], which would fail
			// on an empty list. Setting 0 here builds the first view and preloads the second.
			if (CameraList.Count() > 0) {
				SelectedCameraIndex = 0;
			}
		}

		public IWebBrowserViewModel WebBrowserViewModel {
			get => WebBrowserViewModels[currentWebViewIndex];
			set => WebBrowserViewModels[currentWebViewIndex] = value;
		}

		public IWebBrowserViewModel CachedWebBrowserViewModel {
			get => WebBrowserViewModels[BufferedWebViewIndex];
			set => WebBrowserViewModels[BufferedWebViewIndex] = value;
		}

		public IConcurrentObservableCollection<IWebBrowserViewModel> WebBrowserViewModels {
			get => Get<IConcurrentObservableCollection<IWebBrowserViewModel>>();
			private set => Set(value);
		}

		public string Title {
			get => Get<string>();
			private set => Set(value);
		}

		public int SelectedCameraIndex {
			get => Get<int>();
			// Set(value) must stay last, because NavigateToIndex reads SelectedCameraIndex as the
			// old index to detect a one-step forward move. NavigateToIndex then replaces the Title
			// set here with the formatted camera name.
			set {
				Title = CameraList[value].Title;
				NavigateToIndex(value);
				Set(value);
			}
		}

		public ICommand NextCommand { get; }
		public ICommand BackCommand { get; }
		public ConcurrentObservableCollection<AoaSettingsWebParameters> CameraList { get; set; }

		/// <summary>
		/// Toggles between the two slots: 0 gives 1 and 1 gives 0.
		/// </summary>
		private int BufferedWebViewIndex => (currentWebViewIndex + 1) % 2;

		// Override to start listening for hotkeys
		public override void OnLoaded() {
			base.OnLoaded();
			keyboardService.RegisterWindow(View.FindOwner());
		}

		// Override to stop listening for hotkeys
		public override void OnUnloaded() {
			base.OnUnloaded();
			keyboardService.UnregisterWindow(View.FindOwner());
		}

		private void NavigateNext() {
			// Rechecked here as well as in the command's CanExecute.
			if (SelectedCameraIndex < CameraList.Count() - 1) {
				SelectedCameraIndex++;
			}
		}

		private void NavigateBack() {
			if (SelectedCameraIndex > 0) {
				SelectedCameraIndex--;
			}
		}

		private void NavigateToIndex(int newIndex) {
			// This is the old index plus one, which is the camera the previous call preloaded into
			// the buffer. Example: going from 2 to 3 swaps the buffered view in. Going from 2 to 1
			// (3 ≠ 1), or the constructor's first call (old 0, so 1 ≠ 0), builds a fresh view in
			// the current slot.
			int previousIndex = SelectedCameraIndex + 1;

			var newCamera = CameraList.ElementAt(newIndex);
			if (previousIndex == newIndex && CachedWebBrowserViewModel != null) {
				currentWebViewIndex = BufferedWebViewIndex;
			} else {
				WebBrowserViewModel = TryGetWebBrowserView(newCamera);
			}

			// The new current view is shown and whatever sits in the buffer is collapsed; after a
			// swap, that is the view just left.
			if (WebBrowserViewModel != null) {
				WebBrowserViewModel.Visibility = Visibility.Visible;
			}
			if (CachedWebBrowserViewModel != null) {
				CachedWebBrowserViewModel.Visibility = Visibility.Collapsed;
			}

			// Preloads the following camera into the buffer. On the last camera nothing is loaded
			// and the buffer keeps its previous view, collapsed.
			var nextCamera = CameraList.ElementAtOrDefault(newIndex + 1);
			if (nextCamera != null) {
				CachedWebBrowserViewModel = TryGetWebBrowserView(nextCamera);
				if (CachedWebBrowserViewModel != null) {
					CachedWebBrowserViewModel.Visibility = Visibility.Collapsed;
				}
			}

			// CameraName serves as a composite format string with {0} as the 1-based position and
			// {1} as the count. For example, index 2 of 5 cameras gives 3 and 5.
			Title = string.Format(CultureInfo.InvariantCulture, newCamera.CameraName, newIndex + 1, CameraList.Count());
		}

		/// <summary>
		/// Returns null for a null camera or for any failure IsNotFatal accepts, so callers only
		/// need a null check.
		/// </summary>
		private IWebBrowserViewModel TryGetWebBrowserView(AoaSettingsWebParameters camera) {
			try {
				if (camera == null) {
					return null;
				}

				var webBrowserEndpointConfig = new WebBrowserEndpointConfig {
					DeviceId = camera.WebDeviceId,
					ServerId = camera.ServerId
				};
				Guid endpointId = webBrowserEndpointService.OpenEndpoint(webBrowserEndpointConfig);
				IProxyEndpoint deviceProxyEndpoint = webBrowserEndpointService.GetEndpoint(endpointId);

				// A missing endpoint or a non-absolute address throws into this method's own
				// catch, so the caller gets null instead.
				if (deviceProxyEndpoint is null || !Uri.TryCreate(deviceProxyEndpoint.Address, UriKind.Absolute, out var deviceProxyUri)) {
					throw new InvalidOperationException(
						$"Could not get proxy for device id {webBrowserEndpointConfig.DeviceId} on server id {webBrowserEndpointConfig.ServerId}");
				}

				var browserSetup = new BrowserSetup(new LocalStorageSettings { IsSetThemeEnabled = true, IsSetLanguageEnabled = true, IsAoaWizardHidden = true });

				var requestEditor = deviceWebRequestEditorProvider.Invoke();
				requestEditor.EndpointUri = deviceProxyUri;
				requestEditor.AuthorizationKey = deviceProxyEndpoint.AuthorizationKey;

				var viewModel = browserViewModelProvider.Invoke(requestEditor, browserSetup);
				// Standard relative resolution applies: the scenario path replaces the last
				// segment of the base path unless the proxy address ends with a slash.
				var requestUri = new Uri(deviceProxyUri, relativeScenarioUri);
				viewModel.Address = requestUri.ToString();
				// Starts hidden; NavigateToIndex later makes it visible or collapses it.
				viewModel.Visibility = Visibility.Hidden;

				return viewModel;
			} catch (Exception ex) when (ex.IsNotFatal()) {
				return null;
			}
		}
	}
}

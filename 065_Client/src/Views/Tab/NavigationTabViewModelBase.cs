/*
 * Base view model for a navigation tab. It holds the view currently shown (NavigatedView) and a
 * back-history list. It runs navigation requests one at a time through the view model service's
 * throttler, where a newer forced request cancels older ones that are still waiting. Playback mode
 * and the active state are pushed down to the shown view and the aggregated timeline. Event
 * handlers are attached in OnLoaded and detached in OnUnloaded. Navigation plugins are subscribed
 * in OnTabAdded, or again when SetNavigationPlugins is called after the tab was added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.UI;
using Client.Common.UI.Customization;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.Map;
using Client.Views.Tab.Hotkey;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Private;
using CA.Core.Telemetering;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Cameras.Data;
using Client.Application.Settings;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Views.HotSpot;

namespace Client.Views.Tab
{
	/// <summary>
	/// Defines a base class for view models used in the 'Navigation' tab. This class handles the
	/// functionality of a tab that may navigate between views while retaining a navigation history.
	/// </summary>
	public abstract class NavigationTabViewModelBase : TabViewModelBase
	{
		private readonly INavigationHotkeyService navigationHotkeyService;
		private readonly IDispatcherService dispatcherService;
		private readonly IUserPermissionsCacheService permissionsCacheService;
		private readonly IViewModelService viewModelService;
		private readonly ITelemetryConfigurationService telemetryConfigurationService;
		private readonly ICustomizationClientSettings clientSettings;

		/// <summary>
		/// Previously shown views, with the most recent last. Every access locks on this list, and
		/// BreadcrumbBarViewModel.Refresh gets a copied array rather than the list itself.
		/// </summary>
		private readonly IList<ViewBase> navigationHistory = new List<ViewBase>();

		/// <summary>
		/// Set true in OnLoaded and false in OnUnloaded. It decides whether the NavigatedView
		/// setter attaches its PropertyChanged handler, and it supplies the isInitial flag used in
		/// OnNavigatedTo/OnNavigatedFrom.
		/// </summary>
		private bool isLoaded;
		/// <summary>
		/// Token source shared by queued navigations. A forced navigation cancels and replaces it,
		/// and OnUnloaded cancels, disposes and clears it.
		/// </summary>
		private CancellationTokenSource? navigationCts;
		/// <summary>
		/// Kept so that OnTabAdded can subscribe them. SetNavigationPlugins only re-subscribes once
		/// the tab has been added.
		/// </summary>
		private INavigationGroupPlugin[] plugins = [];

		/// <summary>
		/// Creates a new instance of the <see cref="NavigationTabViewModelBase"/> class.
		/// </summary>
		protected NavigationTabViewModelBase(INavigationHotkeyService navigationHotkeyService,
			IAggregatedTimelineViewModel aggregatedTimelineViewModel,
			IDispatcherService dispatcherService,
			IUserPermissionsCacheService permissionsCacheService,
			IViewModelService viewModelService,
			IBreadcrumbBarViewModel breadcrumbBarViewModel,
			IGeneralUserSettings generalUserSettings,
			INavigationViewModel navigationViewModel,
			ITelemetryConfigurationService telemetryConfigurationService,
			ICustomizationClientSettings clientSettings)
		{
			this.navigationHotkeyService = navigationHotkeyService;
			this.dispatcherService = dispatcherService;
			this.permissionsCacheService = permissionsCacheService;
			this.viewModelService = viewModelService;
			this.telemetryConfigurationService = telemetryConfigurationService;
			this.clientSettings = clientSettings;

			GeneralUserSettings = generalUserSettings;
			NavigationViewModel = navigationViewModel;
			NavigationViewModel.Owner = this;

			BreadcrumbBarViewModel = breadcrumbBarViewModel;
			AggregatedTimelineViewModel = aggregatedTimelineViewModel;
			// Closing the timeline only clears IsPlaybackMode. That setter then updates the shown
			// view, IsPlaybackShowing, the active state and the timeline.
			AggregatedTimelineViewModel.CloseCommand = new RelayCommand(() => IsPlaybackMode = false);

			MenuItems = [];
			TabMenuItems = [];

			DragOverModel = new DragOverModel();

			// Queued without forceCancel, so a replace does not cancel pending navigations. It is
			// skipped if a later forced navigation cancels the shared token before the throttler
			// reaches it.
			ReplaceCommand = new RelayCommandAsync(o => QueueNavigationAsync(
				() => ReplaceAsync(o as ReplaceData)));

			// Passed as a delegate so the navigation view model reads the current value each time
			// it asks, not a value captured here.
			NavigationViewModel.IsNavigatedViewNull = () => NavigatedView == null;
		}

		/// <summary>
		/// A command that replaces a view with an alternate view.
		/// </summary>
		public ICommand ReplaceCommand { get; }

		/// <summary>
		/// Gets/sets the tab id.
		/// </summary>
		public override Guid TabId
		{
			get => Get<Guid>();
			set
			{
				Set(value);
				// The timeline is kept on the same tab id as the tab itself.
				AggregatedTimelineViewModel.TabId = value;
			}
		}

		/// <summary>
		/// Gets/sets the tab group id.
		/// </summary>
		public override Guid TabGroupId
		{
			get => Get<Guid>();
			set
			{
				// The timeline is kept on the same tab group id as well.
				Set(value);
				AggregatedTimelineViewModel.TabGroupId = value;
			}
		}

		/// <summary>
		/// The view model that represents the navigation bar area.
		/// </summary>
		public INavigationViewModel NavigationViewModel { get; }

		/// <summary>
		/// Gets the configuration of the view.
		/// </summary>
		public NavigationConfiguration NavigationConfiguration => NavigationViewModel.NavigationConfiguration;

		/// <summary>
		/// Determines if the tree view mode is currently active.
		/// </summary>
		public bool IsTreeMode
		{
			get => NavigationViewModel.IsTreeMode;
			private set
			{
				// The value is stored on NavigationViewModel rather than in this object's property
				// store, so the change notification has to be raised by hand.
				NavigationViewModel.IsTreeMode = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsTreeMode)));
			}
		}

		/// <summary>
		/// Gets/sets the item currently being targeted when a drag is performed.
		/// </summary>
		public object? TargetItem
		{
			get => Get<object?>();
			set => Set(value);
		}

		/// <summary>
		/// Contains information about the target of a drag operation.
		/// </summary>
		public DragOverModel DragOverModel
		{
			get => Get<DragOverModel>();
			set => Set(value);
		}

		/// <summary>
		/// Gets the <see cref="IGeneralUserSettings"/>.
		/// </summary>
		public IGeneralUserSettings GeneralUserSettings { get; }

		/// <summary>
		/// Gets the <see cref="IBreadcrumbBarViewModel"/>.
		/// </summary>
		public IBreadcrumbBarViewModel BreadcrumbBarViewModel { get; }

		/// <summary>
		/// Gets/sets the items to show in the top menu area.
		/// </summary>
		public ObservableCollection<MenuItemViewModel> MenuItems
		{
			get => Get<ObservableCollection<MenuItemViewModel>>();
			set => Set(value);
		}

		/// <summary>
		/// Gets/sets the tab settings menu items.
		/// </summary>
		public ObservableCollection<MenuItemViewModel> TabMenuItems
		{
			get => Get<ObservableCollection<MenuItemViewModel>>();
			set => Set(value);
		}

		/// <summary>
		/// Determines if the tab view is the domain's currently navigated view.
		/// </summary>
		public override bool IsNavigatedTo
		{
			get => Get<bool>();
			set
			{
				Set(value);
				// The shown view and the timeline depend on both IsNavigatedTo and IsActive, so
				// they are recomputed whenever either one changes.
				UpdateIsActive();
			}
		}

		/// <summary>
		/// Gets/sets whether the the tab is the currently selected tab.
		/// </summary>
		public override bool IsActive
		{
			get => Get<bool>();
			set
			{
				Set(value);
				UpdateIsActive();
			}
		}

		/// <summary>
		/// Gets whether playback is enabled for the navigation.
		/// </summary>
		public bool IsPlaybackEnabled => CanAccessRecordings();

		/// <summary>
		/// Determines if playback should be shown in the view.
		/// </summary>
		public bool IsPlaybackShowing
		{
			get => Get<bool>();
			set
			{
				// IsPlaybackMode's setter calls UpdateIsPlaybackShowing, which rewrites this value
				// as IsPlaybackMode && IsPlaybackEnabled. Setting true without recorded-video
				// permission therefore leaves it false, while telemetry still records the
				// requested value.
				Set(value);
				IsPlaybackMode = value;
				TrackNavigation(value);
			}
		}

		/// <summary>
		/// Gets/sets whether playback mode is active.
		/// </summary>
		public virtual bool IsPlaybackMode
		{
			get => Get<bool>();
			set
			{
				Set(value);
				// A view navigated to later gets this mode from Navigate, so only the current view
				// needs updating here.
				if (NavigatedView != null)
				{
					NavigatedView.IsPlaybackMode = value;
				}

				UpdateIsPlaybackShowing();
				UpdateIsActive();
				AggregatedTimelineViewModel.IsPlaybackMode = value;
			}
		}

		/// <summary>
		/// Gets whether a navigated layout is in edit mode.
		/// </summary>
		public bool IsEditMode => NavigatedView?.IsEditMode ?? false;

		/// <summary>
		/// Gets the <see cref="IAggregatedTimelineViewModel"/>.
		/// </summary>
		public IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; }

		/// <summary>
		/// Whether the setup of the first view has ended or not.
		/// If ready, now the tab items can be updated like it selected indicator.
		/// </summary>
		public virtual bool IsLoadingInitialView
		{
			get => Get<bool>();
			set => Set(value);
		}

		/// <summary>
		/// Gets/sets the view currently being navigated to.
		/// </summary>
		public virtual ViewBase? NavigatedView
		{
			get => Get<ViewBase?>();
			set
			{
				// Null is ignored, so the shown view can be replaced but never cleared.
				if (value == null)
				{
					return;
				}

				// The old view's handler is removed before the swap, so only one view is ever
				// observed.
				if (NavigatedView != null)
				{
					NavigatedView.PropertyChanged -= NavigatedViewOnPropertyChanged;
				}

				// When the tab itself is shown, the old view is told it was left and the new one
				// that it was entered. Otherwise the new view is put straight into the
				// navigated-from state.
				if (IsNavigatedTo)
				{
					NavigatedView?.OnNavigatedFrom(true);
					value.OnNavigatedTo(true);
				}
				else
				{
					value.OnNavigatedFrom(true);
				}

				// While unloaded, no handler is attached here; OnLoaded attaches it to whichever
				// view is current at that time.
				if (isLoaded)
				{
					value.PropertyChanged += NavigatedViewOnPropertyChanged;
				}
				viewModelService.ChangeCurrentView(value);
				Set(value);

				lock (navigationHistory)
				{
					// The breadcrumbs are rebuilt from a snapshot of the history taken under the
					// lock.
					BreadcrumbBarViewModel.Refresh(value, [..navigationHistory]);
				}

				UpdateIsActive();
				UpdateIsPlaybackShowing();
				// Many properties, such as IsEditMode, are derived from the shown view, so all of
				// them are re-announced.
				NotifyAllPropertiesChanged();

				Log.Info("Navigated to: {0}", value.LayoutItem?.ViewFrame?.Name);
			}
		}

		/// <inheritdoc />
		public override void OnNavigatedFrom()
		{
			base.OnNavigatedFrom();
			// isInitial is captured now, before the dispatch. The call itself waits for
			// ContextIdle, so it runs after pending UI work.
			var isInitial = !isLoaded;
			dispatcherService.BeginDispatchOnUIThread(() => NavigatedView?.OnNavigatedFrom(isInitial),
				System.Windows.Threading.DispatcherPriority.ContextIdle);
		}

		/// <inheritdoc />
		public override void OnNavigatedTo()
		{
			base.OnNavigatedTo();
			var isInitial = !isLoaded;
			dispatcherService.BeginDispatchOnUIThread(() => NavigatedView?.OnNavigatedTo(isInitial),
				System.Windows.Threading.DispatcherPriority.ContextIdle);
		}

		/// <inheritdoc />
		public override void OnTabAdded()
		{
			base.OnTabAdded();
			NavigationViewModel.PropertyChanged += OnNavigationViewModelPropertyChanged;
			// Copies the current value because the handler attached above only sees later changes.
			IsLoadingInitialView = NavigationViewModel.IsLoadingInitialView;
			NavigationViewModel.Subscribe(plugins);
		}

		/// <inheritdoc />
		public override void OnTabRemoved()
		{
			base.OnTabRemoved();
			NavigationViewModel.PropertyChanged -= OnNavigationViewModelPropertyChanged;
			NavigationViewModel.Unsubscribe();
		}

		/// <inheritdoc />
		public override TabInfo GetTabInfo()
		{
			var tabInfo = base.GetTabInfo();

			// With no layout item shown, the tab falls back to the initial configuration, and the
			// layout item id takes priority over the camera id. For a shown view, its own layout
			// item id wins, and the camera id is used only when that id is missing.
			if (NavigatedView?.LayoutItem == null)
			{
				if (NavigationConfiguration.InitialLayoutItemId != null)
				{
					tabInfo.ServerId = NavigationConfiguration.InitialLayoutItemId.Item1;
					tabInfo.LayoutItemId = NavigationConfiguration.InitialLayoutItemId.Item2;
				}
				else if (NavigationConfiguration.InitialCameraId != null)
				{
					tabInfo.ServerId = NavigationConfiguration.InitialCameraId.ServerId;
					tabInfo.CameraId = NavigationConfiguration.InitialCameraId.DatabaseId;
				}
			}
			else
			{
				tabInfo.ServerId = NavigatedView.LayoutItem.ServerId;
				var cameraViewFrame = NavigatedView.LayoutItem.ViewFrame as CameraViewFrame;

				if (NavigatedView.LayoutItem.Id.HasValue)
				{
					tabInfo.LayoutItemId = NavigatedView.LayoutItem.Id.Value;
				}
				else if (cameraViewFrame?.CameraId is not null)
				{
					tabInfo.CameraId = cameraViewFrame.CameraId.Value;
				}
			}

			return tabInfo;
		}

		/// <inheritdoc />
		public override void ApplyTabInfo(TabInfo info)
		{
			base.ApplyTabInfo(info);

			// Negative ids mean "not set". If both ids are 0 or more, only the layout item is
			// restored.
			if (info.LayoutItemId >= 0)
			{
				NavigationConfiguration.InitialLayoutItemId =
					new Tuple<ServerId, int>(info.ServerId, info.LayoutItemId);
			}
			else if (info.CameraId >= 0)
			{
				NavigationConfiguration.InitialCameraId = new CameraId(info.CameraId, info.ServerId);
			}

			// Name is re-announced because it may depend on the restored configuration.
			OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
		}

		/// <inheritdoc />
		public override void OnLoaded()
		{
			base.OnLoaded();
			isLoaded = true;

			// The service is only subscribed when automatic updates are enabled, but OnUnloaded
			// unsubscribes it either way.
			if (NavigationConfiguration.IsAutomaticUpdateOfNavigatedViewEnabled)
			{
				viewModelService.Subscribe();
			}

			permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;

			viewModelService.ViewUpdated += OnViewUpdated;
			navigationHotkeyService.HotKeyTriggered += OnHotKeyTriggered;
			AggregatedTimelineViewModel.NavigateToCameraRequest += OnNavigateToCameraRequest;
			BreadcrumbBarViewModel.RequestNavigateBackTo += OnRequestNavigateBackTo;

			NavigationViewModel.DoubleClick += OnDoubleClick;

			if (NavigatedView != null)
			{
				NavigatedView.PropertyChanged += NavigatedViewOnPropertyChanged;
			}

			// Tree mode is applied again so that full-screen mode can force the basic mode.
			UpdateTreeViewMode(IsTreeMode);
		}

		/// <inheritdoc />
		public override void OnUnloaded()
		{
			base.OnUnloaded();
			isLoaded = false;

			viewModelService.Unsubscribe();

			permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;

			NavigationViewModel.DoubleClick -= OnDoubleClick;

			viewModelService.ViewUpdated -= OnViewUpdated;
			navigationHotkeyService.HotKeyTriggered -= OnHotKeyTriggered;
			AggregatedTimelineViewModel.NavigateToCameraRequest -= OnNavigateToCameraRequest;
			BreadcrumbBarViewModel.RequestNavigateBackTo -= OnRequestNavigateBackTo;

			if (NavigatedView != null)
			{
				NavigatedView.PropertyChanged -= NavigatedViewOnPropertyChanged;
			}

			// Pending queued navigations are cancelled. The next QueueNavigationAsync creates a
			// fresh source because the field is null.
			navigationCts?.Cancel();
			navigationCts?.Dispose();
			navigationCts = null;
		}

		/// <summary>
		/// Checks that internal navigation history isn't empty. 
		/// </summary>
		/// <returns>True if it currently possible to navigate backwards</returns>
		public bool CanGoBack()
		{
			lock (navigationHistory)
			{
				return navigationHistory.Any();
			}
		}

		/// <summary>
		/// Navigates the 'NavigatedView' back one step.
		/// </summary>
		/// <param name="viewBase">Optional default <see cref="ViewBase"/> to select.</param>
		/// <returns>True if it is possible to navigate back, otherwise false.</returns>
		public bool GoBack(ViewBase? viewBase = null)
		{
			ViewBase? last = null;
			lock (navigationHistory)
			{
				// With no target given, the most recent entry is used. A target that is not in the
				// history returns false and changes nothing.
				viewBase ??= navigationHistory.LastOrDefault();

				if (viewBase == null || !navigationHistory.Any() || !navigationHistory.Contains(viewBase))
				{
					return false;
				}

				// Entries are popped from the end until the target itself has been popped, and
				// each popped view gets NavigationHelper.NavigateBack. For example, history
				// [A,B,C] with target B pops C and then B, leaves [A], and shows B.
				while (navigationHistory.Any())
				{
					last = navigationHistory.Last();
					NavigationHelper.NavigateBack(last);
					navigationHistory.RemoveAt(navigationHistory.Count - 1);

					if (last == viewBase)
					{
						break;
					}
				}

				BreadcrumbBarViewModel.Refresh(last, [.. navigationHistory]);
			}

			// Called outside the lock and with remember false, so the view being left is not
			// pushed back onto the history.
			Navigate(last, false);
			return true;
		}

		/// <summary>
		/// Sets the <see cref="NavigatedView"/> the specified <see cref="LayoutItem"/>.
		/// </summary>
		/// <param name="layoutItem">The object to navigate to.</param>
		/// <param name="remember">If true, adds the current <see cref="NavigatedView"/> to the navigation history.</param>
		public Task NavigateAsync(LayoutItem layoutItem, bool remember = false)
		{
			// forceCancel makes this request cancel any navigation still waiting in the queue.
			// Only the newest request of a burst is actually carried out.
			return QueueNavigationAsync(() => NavigateInternalAsync(layoutItem, remember), true);
		}

		/// <summary>
		/// Sets the <see cref="NavigatedView"/> to the specified <see cref="CameraModel"/>.
		/// </summary>
		/// <param name="camera">The object to navigate to.</param>
		/// <param name="remember">If true, adds the current <see cref="NavigatedView"/> to the navigation history.</param>
		public Task NavigateAsync(CameraModel camera, bool remember = false)
		{
			return QueueNavigationAsync(() => NavigateInternalAsync(camera, remember), true);
		}

		/// <summary>
		/// Sets the <see cref="NavigatedView"/> the specified <see cref="ViewBase"/>.
		/// </summary>
		/// <param name="viewBase">The view to navigate to.</param>
		/// <param name="remember">If true, adds the current <see cref="NavigatedView"/> to the navigation history.</param>
		public void Navigate(ViewBase? viewBase, bool remember = false)
		{
			// Returns early for null or an equivalent view, so re-selecting the current view has
			// no effect.
			if (viewBase == null || viewBase.IsSameAs(NavigatedView))
			{
				return;
			}

			switch (viewBase)
			{
				case CameraViewModel camera:
					camera.IsSelected = true;
					break;
				case MapViewModel map:
					map.IsSelected = true;
					break;
				case HotSpotViewModel view:
					view.IsSelected = true;
					break;
			}

			// The view being left is pushed before OnNavigatingToView is asked. This applies only
			// when remember is true and a view is currently shown.
			if (remember && NavigatedView != null)
			{
				lock (navigationHistory)
				{
					navigationHistory.Add(NavigatedView);
				}
			}

			// When a derived class vetoes, the navigation tree's selection is put back onto the
			// view still shown.
			if (!OnNavigatingToView(viewBase))
			{
				ResetSelection();
				return;
			}

			viewBase.Visibility = Visibility.Visible;
			// The incoming view takes on the tab's current playback mode before it becomes the
			// shown view.
			viewBase.IsPlaybackMode = IsPlaybackMode;

			NavigatedView = viewBase;
		}

		/// <summary>
		/// Sets navigation plugins.
		/// </summary>
		protected void SetNavigationPlugins(params INavigationGroupPlugin[] newPlugins)
		{
			plugins = newPlugins;
			if (!IsTabAdded)
			{
				return;
			}

			// Unsubscribe comes first, so the old plugins are dropped before the new set is
			// subscribed.
			NavigationViewModel.Unsubscribe();
			NavigationViewModel.Subscribe(plugins);
		}

		/// <summary>
		/// Runs navigations through the view model service's throttler. A forced call cancels the
		/// existing token source, disposes it and creates a new one, while other calls reuse the
		/// current source. The token is captured when the call is queued, and the function is
		/// skipped if that token is cancelled by the time the throttler runs it. For example,
		/// queuing X and then a forced Y cancels X's token, so X completes without navigating.
		/// Cancellation is only checked before the function starts.
		/// </summary>
		protected async Task QueueNavigationAsync(Func<Task> function, bool forceCancel = false)
		{
			if (forceCancel)
			{
				await (navigationCts?.CancelAsync() ?? Task.CompletedTask);
				navigationCts?.Dispose();
				navigationCts = new CancellationTokenSource();
			}
			else if (navigationCts == null)
			{
				navigationCts = new CancellationTokenSource();
			}

			var ct = navigationCts.Token;

			await viewModelService.Throttler.RunAsync(() =>
				ct.IsCancellationRequested ? Task.CompletedTask : function());
		}

		/// <summary>
		/// Called before the tab is navigated to a different view.
		/// Return true to allow the navigation and false to continue to remain on the current view.
		/// </summary>
		protected virtual bool OnNavigatingToView(ViewBase view)
		{
			return true;
		}

		/// <summary>
		/// A handler for the <see cref="INavigationHotkeyService.HotKeyTriggered"/> event.
		/// </summary>
		protected virtual void OnHotKeyTriggered(object? sender, HotkeyEventArgs e)
		{
			// Next and previous need the tab to be active. Navigation by id also works in the
			// background when JoystickBackgroundControl is enabled.
			switch (e.Name)
			{
				case HotkeyName.NavigateToNextCameraOrView:
					if (!IsActive)
					{
						Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsActive={IsActive}");
						return;
					}

					NavigationViewModel.SelectNext(true);
					e.SetHandled();
					break;
				case HotkeyName.NavigateToPreviousCameraOrView:
					if (!IsActive)
					{
						Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsActive={IsActive}");
						return;
					}

					NavigationViewModel.SelectPrevious(true);
					e.SetHandled();
					break;
				case HotkeyName.NavigateToCameraById:
					if (!IsActive && !clientSettings.JoystickBackgroundControl)
					{
						Log.Trace(() => $"Hotkey '{e.Name}' ignored: " +
						                $"IsActive={IsActive}, JoystickBackgroundControl={clientSettings.JoystickBackgroundControl}");
						return;
					}

					// A hot spot in the grid that allows hotkey navigation takes over. The tab
					// then does nothing and leaves the event unhandled.
					if (IsNavigatedViewHandlingHotkeyNavigation())
					{
						return;
					}

					// The parameter is expected to be a CameraId, and tree items are matched by
					// building a CameraId from each camera frame.
					var cameraId = (CameraId)e.Parameter!;
					var cameraItem = NavigationViewModel.InternalRootItem
						.TryFindItem(i => i.ViewFrame is CameraViewFrame frame
						                  && new CameraId(frame.Camera) == cameraId);

					// In live mode on a grid with HotkeyShowViewInCell set, the selected cell is
					// replaced instead of the whole view being navigated.
					if (clientSettings.HotkeyShowViewInCell
					    && NavigatedView is GridViewModel && !IsPlaybackMode)
					{
						ReplaceCell(cameraItem);
					}
					else
					{
						NavigationViewModel.SelectItem(cameraItem, true);
					}

					break;
				case HotkeyName.NavigateToViewById:
					if (!IsActive && !clientSettings.JoystickBackgroundControl)
					{
						Log.Trace(() => $"Hotkey '{e.Name}' ignored: " + 
						                $"IsActive={IsActive}, JoystickBackgroundControl={clientSettings.JoystickBackgroundControl}");
						return;
					}
					if (NavigationConfiguration.IsViewNavigationEnabled == false)
					{
						Log.Trace(() => $"Hotkey '{e.Name}' ignored: IsViewNavigationEnabled=false");
						return;
					}

					if (IsNavigatedViewHandlingHotkeyNavigation())
					{
						return;
					}

					// The parameter is expected to be a ViewId, compared with one built from each
					// frame's id and server.
					var viewId = (ViewId)e.Parameter!;
					var viewItem = NavigationViewModel.InternalRootItem
						.TryFindItem(i => i.ViewFrame?.Id is int id
						                  && new ViewId(id, i.ViewFrame.ServerId) == viewId);

					if (clientSettings.HotkeyShowViewInCell
					    && NavigatedView is GridViewModel && !IsPlaybackMode)
					{
						ReplaceCell(viewItem);
					}
					else
					{
						NavigationViewModel.SelectItem(viewItem, true);
					}

					break;
			}
		}

		/// <summary>
		/// A handler for the 'PropertyChanged' event of the current <see cref="NavigatedView"/>.
		/// </summary>
		protected virtual void NavigatedViewOnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ViewBase.IsExpanded):
					// A change in expansion only refreshes the breadcrumbs from the current
					// history.
					UpdateNavigation(NavigatedView);
					break;

				case nameof(ViewBase.IsContainingCameras):
					// Whether the view contains cameras affects whether playback can be shown, so
					// both related properties are updated.
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsPlaybackEnabled)));
					UpdateIsPlaybackShowing();
					break;
			}
		}

		protected void UpdateTreeViewMode(bool isTreeMode, bool forceBasicIfFullscreen = true)
		{
			// Full-screen mode forces the basic mode unless forceBasicIfFullscreen is false. For
			// example, isTreeMode true while in full screen gives false.
			IsTreeMode = !(forceBasicIfFullscreen && IsFullScreenMode) && isTreeMode;
		}

		protected virtual void OnDoubleClick(object? sender, DoubleClickEventArgs e)
		{
			// A plain double-click on exactly the one item already shown steps back inside the
			// current view. Ctrl or Shift, several items, or a different item do nothing here.
			if (Keyboard.Modifiers != ModifierKeys.Control &&
			    Keyboard.Modifiers != ModifierKeys.Shift &&
			    e.Items.Count() == 1 && e.Items.Single() is NavigationItem treeItem &&
			    treeItem.LayoutItem == NavigatedView?.LayoutItem)
			{
				NavigationHelper.NavigateBack(NavigatedView);
			}
		}

		protected virtual void ResetSelection()
		{
			// A camera view built from a new database model is re-selected by its camera, and any
			// other view by its layout item.
			if (NavigatedView is CameraViewModel cameraViewModel
			    && cameraViewModel.LayoutItem.IsNewDatabaseModel())
			{
				NavigationViewModel.SelectCamera(cameraViewModel.ViewFrame.Camera, true);
			}
			else if (NavigatedView != null)
			{
				NavigationViewModel.SelectLayoutItem(NavigatedView.LayoutItem, true);
			}
		}

		/// <summary>
		/// Replaces the given view with another view.
		/// </summary>
		protected virtual async Task ReplaceAsync(ReplaceData? data)
		{
			// Folders cannot replace anything, so the call returns without doing anything.
			if (data == null || data.ViewItem?.ViewFrame is FolderViewFrame)
			{
				return;
			}

			// Replacing the whole shown view becomes a navigation that keeps no history. The
			// sources are tried in order: camera, view item, map item, then view.
			if (data.ViewToReplace == NavigatedView)
			{
				if (data.Camera != null)
				{
					// NavigateInternalAsync is called directly because, when started from
					// ReplaceCommand, this method is already running inside the queue.
					await NavigateInternalAsync(data.Camera);
				}
				else if (data.ViewItem != null)
				{
					await NavigateInternalAsync(data.ViewItem.LayoutItem);
				}
				else if (data.MapItem != null)
				{
					await NavigateInternalAsync(data.MapItem.LayoutItem);
				}
				else if (data.ViewBase != null)
				{
					Navigate(data.ViewBase);
				}
			}
			else
			{
				// Replacing a part of the shown view, such as a grid cell, is left to the service,
				// and the derived properties are then re-announced.
				await viewModelService.ReplaceAsync(data);
				NotifyAllPropertiesChanged();
			}
		}

		protected static ViewGroupLayoutItem CreateCameraLayoutItem(CameraModel camera)
		{
			var frame = new CameraViewFrame(camera.ServerId)
			{
				Camera = camera,
				Name = camera.Name
			};

			// Wraps a new camera frame for the given camera in a layout item, with 0 as the second
			// argument.
			return new ViewGroupLayoutItem(frame, 0);
		}

		protected virtual void UpdateIsActive()
		{
			if (NavigatedView != null)
			{
				// The view is active only when the tab is both shown and selected. The timeline
				// additionally needs playback mode.
				NavigatedView.IsActive = IsNavigatedTo && IsActive;
			}

			AggregatedTimelineViewModel.IsActive = IsNavigatedTo && IsActive && IsPlaybackMode;
		}

		protected void UpdateIsPlaybackShowing()
		{
			// Writes the backing value by name, so the IsPlaybackShowing setter and its telemetry
			// are not run.
			Set(IsPlaybackMode && IsPlaybackEnabled, nameof(IsPlaybackShowing));
		}

		protected void ClearNavigationHistory()
		{
			lock (navigationHistory)
			{
				navigationHistory.Clear();
			}
		}

		private async Task NavigateInternalAsync(LayoutItem? layoutItem, bool remember = false)
		{
			// Returns early when no item is given or the item is already shown.
			if (layoutItem == null || NavigatedView?.LayoutItem == layoutItem)
			{
				return;
			}

			// The view is provided for this tab's id and then shown through Navigate, which
			// applies the veto, the history and the playback mode.
			var viewBase = await viewModelService.ProvideAsync(layoutItem, null, TabId, false);
			Navigate(viewBase, remember);
		}

		private async Task NavigateInternalAsync(CameraModel? camera, bool remember = false)
		{
			// Camera models are compared by reference, so an equal but separate model still
			// triggers a navigation.
			if (NavigatedView is CameraViewModel cameraViewModel
			    && ReferenceEquals(cameraViewModel.ViewFrame?.Camera, camera))
			{
				return;
			}
			
			await NavigateInternalAsync(CreateCameraLayoutItem(camera), remember);
		}

		private void UpdateNavigation(ViewBase? navigatedView)
		{
			lock (navigationHistory)
			{
				BreadcrumbBarViewModel.Refresh(navigatedView, [..navigationHistory]);
			}
		}

		private void OnRequestNavigateBackTo(object? sender, EventArgs<ViewBase?> e)
		{
			if (e.Data == null)
			{
				return;
			}

			// First tries to step back inside the current view. If that succeeded and the current
			// view is the requested one, nothing more is needed; otherwise the history is popped
			// down to that view.
			if (NavigationHelper.NavigateBack(NavigatedView) && NavigatedView == e.Data)
			{
				return;
			}

			GoBack(e.Data);
		}

		private bool CanAccessRecordings()
		{
			return permissionsCacheService.TotalPermissions.CanAccessRecordedVideo;
		}

		private void OnNavigationViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(NavigationViewModel.IsLoadingInitialView):
					IsLoadingInitialView = NavigationViewModel.IsLoadingInitialView;
					break;
				case nameof(NavigationViewModel.NavigatedItem):
				{
					// A new selection in the navigation tree starts a fresh history, cleared even
					// when the selection is null.
					ClearNavigationHistory();
					if (NavigationViewModel.NavigatedItem == null)
					{
						return;
					}

					var layoutItem = NavigationViewModel.NavigatedItem.LayoutItem;
					// Queued as a forced navigation, so it cancels pending ones. CrashOnFaulted
					// handles a failed task, since nothing awaits it.
					NavigateAsync(layoutItem).CrashOnFaulted();
					break;
				}
			}
		}

		private void OnViewUpdated(object? sender, EventArgs eventArgs)
		{
			NotifyAllPropertiesChanged();
		}

		private void OnTotalPermissionsChanged(object? sender, EventArgs e)
		{
			NotifyAllPropertiesChanged();
		}

		private void TrackNavigation(bool isPlaybackShowing)
		{
			// An event is sent only when anonymous data sharing is allowed and playback navigation
			// is enabled.
			if (!telemetryConfigurationService.CanShareAnonymousData
			    || !NavigationConfiguration.IsPlaybackNavigationEnabled)
			{
				return;
			}

			Telemetry.Event(TelemetryCategory.Ui, isPlaybackShowing ? "PlaybackShowing" : "LiveViewShowing");
		}

		private void OnNavigateToCameraRequest(object? sender, EventArgs e)
		{
			// Only events that carry a CameraModel are handled.
			if (e is not EventArgs<CameraModel> cameraEvent)
			{
				return;
			}

			// Asking for the camera that is already shown goes back one step. Any other camera is
			// shown with the current view remembered.
			if (NavigatedView is CameraViewModel cameraViewModel
			    && ReferenceEquals(cameraViewModel.ViewFrame?.Camera, cameraEvent.Data))
			{
				GoBack();
				return;
			}

			NavigateAsync(cameraEvent.Data, true).CrashOnFaulted();
		}

		private void ReplaceCell(NavigationItem? navigationItem)
		{
			if (NavigatedView is not GridViewModel grid)
			{
				return;
			}

			// Takes the last selected child and climbs its parents until reaching the grid's
			// direct child, so a view nested inside a cell replaces the whole cell.
			var child = grid.SelectedChildren.LastOrDefault() as ViewBase;
			if (child == null)
			{
				return;
			}

			while (child.Parent != grid)
			{
				child = child.Parent;
			}

			var replaceData = new ReplaceData(child, navigationItem);
			// Runs through ReplaceCommand so that the replacement is queued like other
			// replacements.
			ReplaceCommand.Execute(replaceData);
		}

		private bool IsNavigatedViewHandlingHotkeyNavigation()
		{
			// Only the first hot spot child of the grid is checked.
			return NavigatedView is GridViewModel gridViewModel
			       && gridViewModel.Children.FirstOrDefault(c => c is HotSpotViewModel) is HotSpotViewModel
			       {
				       AllowHotkeyNavigation: true
			       };
		}
	}
}

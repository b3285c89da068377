/*
 * Rebuilds the element's context menu each time it opens, for the view under the pointer. It finds
 * that view, stores it in TargetItem and marks it as having an open menu. It then refills
 * MenuItems with the tab items, Navigate and Back entries, a submenu for screens and decoders, and
 * the custom items of the target and each of its ancestors. Every command and can-execute delegate
 * reads TargetItem and the tab view model's NavigatedView when it runs, not when it is built, so
 * TargetItem must stay on the clicked view while the menu is in use. Closing the menu or detaching
 * the behavior clears the open flag again.
 */
namespace Client.Views.Navigation.Private.Behaviors
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using ViewBase = Client.Views.ViewBase;
	using Telvonex.DependencyInjection;
	using Telvonex.UI.Mvvm;
	using CA.Core.Properties;
	using Client.Common.Cameras;
	using Client.Common.Cameras.Data;
	using Client.Common.UI;
	using Client.Common.UI.Controls.CustomToolTip;
	using Client.Common.UI.UIHelpers;
	using Client.Tabs;
	using Client.Views.Data;
	using Client.Views.Grid;
	using Client.Views.HotSpot;
	using Client.Views.Map;
	using Client.Views.Map.AuxDevices;
	using Client.Views.Map.Cameras;
	using Client.Views.Map.Label;
	using Client.LiveView.WorkspaceLiveView.Monitor;

	/// <summary>
	/// A behavior used to control the short cut context menu for layout viewing tabs.
	/// Shares the same menu as viewGroupsControl.
	/// </summary>
	internal class ContextMenuBehavior : BehaviorBase<FrameworkElement>
	{
		/// <summary>
		/// Collection the menu is filled from. Each opening clears it and refills it, so anything
		/// added from outside is lost on the next opening.
		/// </summary>
		private static readonly DependencyProperty MenuItemsProperty =
			DependencyProperty.Register(nameof(MenuItems), typeof(ObservableCollection<MenuItemViewModel>), typeof(ContextMenuBehavior));

		/// <summary>
		/// Entries copied into MenuItems first on every opening. The same instances are added, so
		/// they are shared across openings.
		/// </summary>
		private static readonly DependencyProperty TabMenuItemsProperty =
			DependencyProperty.Register(nameof(TabMenuItems), typeof(ObservableCollection<MenuItemViewModel>), typeof(ContextMenuBehavior));

		/// <summary>
		/// View found under the pointer at the last opening. It stays set after the menu closes and
		/// is read by every command delegate.
		/// </summary>
		private static readonly DependencyProperty TargetItemProperty =
			DependencyProperty.Register(nameof(TargetItem), typeof(ViewBase), typeof(ContextMenuBehavior));

		private readonly IMoveTabService moveTabService;
		private readonly IOpenTabService openTabService;
		private readonly Client.Common.RubicDecoder.IDecoderService decoderService;

		/// <summary>
		/// The three services are resolved once, when the behavior is built, and are reused for
		/// every menu.
		/// </summary>
		public ContextMenuBehavior()
		{
			this.moveTabService = ServiceResolver.Resolve<IMoveTabService>();
			this.openTabService = ServiceResolver.Resolve<IOpenTabService>();
			this.decoderService = ServiceResolver.Resolve<Client.Common.RubicDecoder.IDecoderService>();
		}

		public ObservableCollection<MenuItemViewModel> MenuItems
		{
			get => (ObservableCollection<MenuItemViewModel>)this.GetValue(MenuItemsProperty);
			set => this.SetValue(MenuItemsProperty, value);
		}

		public ObservableCollection<MenuItemViewModel> TabMenuItems
		{
			get => (ObservableCollection<MenuItemViewModel>)this.GetValue(TabMenuItemsProperty);
			set => this.SetValue(TabMenuItemsProperty, value);
		}

		public ViewBase TargetItem
		{
			get => (ViewBase)this.GetValue(TargetItemProperty);
			set => this.SetValue(TargetItemProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();

			// ContextMenuOpening is where the items are built, so they exist before the menu is
			// shown.
			this.AssociatedObject.ContextMenuOpening += this.OnContextMenuOpening;
			this.AssociatedObject.ContextMenuClosing += this.OnContextMenuClosing;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			this.AssociatedObject.ContextMenuOpening -= this.OnContextMenuOpening;
			this.AssociatedObject.ContextMenuClosing -= this.OnContextMenuClosing;

			// Resets the flag in case the behavior is detached while the menu is still open, which
			// would otherwise leave the view marked open.
			if (this.TargetItem?.IsContextMenuOpen ?? false)
			{
				this.TargetItem.IsContextMenuOpen = false;
			}
		}

		/// <summary>
		/// Resulting order: tab items, then Navigate, Back and the screen submenu, then custom
		/// items from the target outward to the root.
		/// </summary>
		private void UpdateContextMenuItems(ViewBase targetItem)
		{
			if (targetItem == null)
			{
				return;
			}

			this.MenuItems.Clear();

			// combine open in new tab menu items
			foreach (var menuItem in this.TabMenuItems)
			{
				this.MenuItems.Add(menuItem);
			}

			// Aux device and label map items get no navigation or screen entries, only tab items
			// and custom items.
			if (targetItem is not AuxDeviceMapItemViewModel and not LabelMapItemViewModel)
			{
				// combine open in screen menu items
				this.AddNavigationMenuItems();

				this.AddScreenMenuItems();
			}

			// add custom menu items
			var parents = new List<ViewBase>();
			// Collects the target first, then each parent up to the root, so the innermost view's
			// items come first.
			ViewBase itemIterator = targetItem;
			while (itemIterator != null)
			{
				parents.Add(itemIterator);
				itemIterator = itemIterator.Parent;
			}

			foreach (var menuItem in parents)
			{
				// An empty MenuItemViewModel goes in before each ancestor group that has items;
				// the target's own group gets none. Example: target with 2 items, parent with 0,
				// grandparent with 1 gives 2 items, one empty entry, then 1 item.
				if (menuItem.MenuItems.Any() && menuItem != targetItem)
				{
					this.MenuItems.Add(new MenuItemViewModel());
				}

				foreach (var item in menuItem.MenuItems)
				{
					this.MenuItems.Add(item);
				}
			}
		}

		/// <summary>
		/// Adds a "show on screen" submenu holding one entry per screen offered by the move-tab
		/// service and one per usable decoder. Decoders are looked up only when the decoder service
		/// reports the target's view frame as decodable. If there are neither screens nor decoders,
		/// nothing is added.
		/// </summary>
		private void AddScreenMenuItems()
		{
			var screens = this.moveTabService.GetPossibleScreens(this.AssociatedObject);

			IEnumerable<Client.Common.RubicDecoder.DecoderModel> decoders = new List<Client.Common.RubicDecoder.DecoderModel>();
			var viewFrame = this.TargetItem?.ViewFrame;
			if (viewFrame != null && this.decoderService.IsViewDecodable(viewFrame))
			{
				var serverId = viewFrame.ServerId;
				// Camera frames are looked up by the camera's own server id rather than the
				// frame's ServerId.
				if (viewFrame is CameraViewFrame cameraViewFrame)
				{
					serverId = cameraViewFrame.CameraServerId;
				}

				decoders = this.decoderService.GetDecoders(new[] { serverId });
			}

			if (!screens.Any() && !decoders.Any())
			{
				return;
			}

			var menuItem = new MenuItemViewModel(Properties.Resources.ViewGroupsControl_ShowOnScreen)
			{
				IsHiddenOnDisabled = true,
			};

			foreach (var screen in screens)
			{
				// Screen labels are 1-based: the screen with Index 0 shows as 1. The can-execute
				// is evaluated against the current navigated view, so the same entry can be
				// enabled or disabled depending on where the tab has navigated.
				var screenMenuItem = new MenuItemViewModel(
					Properties.Resources.TabNavigationItem_Screen.FormatUI(screen.Index + 1),
					o => this.OpenOnScreen(screen),
					o =>
					{
						ViewBase navigatedView =
							(this.AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigatedView;

						// Map items can always be sent to a screen. The navigated view itself can
						// be sent only if it is a navigation stop. Any other view can be sent only
						// when it lies inside the navigated view.
						if (this.TargetItem is MapItemViewBase)
						{
							return true;
						}

						if (this.TargetItem == navigatedView)
						{
							return this.TargetItem?.IsNavigationStop ?? false;
						}

						return NavigationHelper.GetInner(this.TargetItem, navigatedView) != null;
					})
				{
					ToolTip = new ScreenToolTip(screen),
				};

				menuItem.Items.Add(screenMenuItem);
			}

			foreach (var decoder in decoders)
			{
				// A decoder is listed only when its network status is Ok, it is not in
				// maintenance, and the service accepts this view frame; other decoders are skipped
				// silently.
				var allowedToDecode =
					decoder.NetworkStatus == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Ok &&
					decoder.MaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.No &&
					this.decoderService.OkToDecodeView(decoder, viewFrame);
				if (allowedToDecode)
				{
					var decoderMenuItem = new MenuItemViewModel(
						decoder.Name, o => this.OpenOnDecoder(decoder, viewFrame), null
					)
					{
						ToolTip = this.decoderService.GetDecoderTooltip(decoder, new[] { viewFrame }),
					};

					menuItem.Items.Add(decoderMenuItem);
				}
			}

			this.MenuItems.Add(menuItem);
		}

		/// <summary>
		/// Both entries set IsHiddenOnDisabled, so an entry whose can-execute is false is hidden
		/// rather than shown greyed out.
		/// </summary>
		private void AddNavigationMenuItems()
		{
			this.MenuItems.Add(
				new MenuItemViewModel(
					Properties.Resources.Views_Navigate,
					o => this.Navigate(forward: true),
					o => this.CanNavigateIn())
				{
					IsHiddenOnDisabled = true,
				});

			this.MenuItems.Add(
				new MenuItemViewModel(
					Properties.Resources.Back,
					o => this.Navigate(forward: false),
					o => this.CanNavigateOut())
				{
					IsHiddenOnDisabled = true,
				});
		}

		/// <summary>
		/// Navigate is available for map items other than aux devices and labels. For any other
		/// view it is available only when the view's branch under the navigated view sits in a grid
		/// and is not yet expanded.
		/// </summary>
		private bool CanNavigateIn()
		{
			ViewBase navigatedView =
				(this.AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigatedView;
			if (this.TargetItem == null || navigatedView == null)
			{
				return false;
			}

			if (this.TargetItem is MapItemViewBase
				and not AuxDeviceMapItemViewModel
				and not LabelMapItemViewModel)
			{
				return true;
			}

			var selectedInner =
				NavigationHelper.GetInner(this.TargetItem, navigatedView);
			var container = selectedInner?.Parent;
			// A hotspot between the inner view and its grid is skipped, so a grid cell wrapped in
			// a hotspot still counts as in a grid.
			if (container is HotSpotViewModel)
			{
				container = selectedInner.Parent?.Parent;
			}

			return container is GridViewModel
				   && selectedInner.IsExpanded == false;
		}

		/// <summary>
		/// Mirror of CanNavigateIn. Inside a grid, Back is offered only when the cell is expanded.
		/// Outside a grid, it depends on the tab's back history and is never offered for map items.
		/// </summary>
		private bool CanNavigateOut()
		{
			var viewModel = this.AssociatedObject?.DataContext as NavigationTabViewModelBase;
			ViewBase navigatedView = viewModel?.NavigatedView;
			if (this.TargetItem == null || viewModel == null || navigatedView == null)
			{
				return false;
			}

			var selectedInner = NavigationHelper.GetInner(this.TargetItem, navigatedView);
			var container = selectedInner?.Parent;
			if (container is HotSpotViewModel)
			{
				container = selectedInner.Parent?.Parent;
			}

			if (container is GridViewModel)
			{
				return selectedInner.IsExpanded;
			}

			return !(this.TargetItem is MapItemViewBase) && viewModel.CanGoBack();
		}

		/// <summary>
		/// Back first tries to collapse an expanded grid cell and falls back to map navigation if
		/// that does not navigate out. Forward tries map navigation for map items first, then grid
		/// navigation. A view found in neither leaves the tab unchanged.
		/// </summary>
		private void Navigate(bool forward)
		{
			if (this.TargetItem == null ||
				this.AssociatedObject.DataContext is not NavigationTabViewModelBase viewModel)
			{
				return;
			}

			if (forward == false)
			{
				// Navigate out of grid
				var selectedInner = NavigationHelper.GetInner(this.TargetItem, viewModel.NavigatedView);
				var navigatedOut = false;
				if (selectedInner != null && selectedInner.IsExpanded)
				{
					navigatedOut = NavigationHelper.NavigateInGrid(this.TargetItem, viewModel.NavigatedView);
				}

				// If not navigated out of a grid, try navigate out by map.
				if (!navigatedOut)
				{
					NavigationHelper.NavigateInMap(this.TargetItem, viewModel);
				}
			}
			else
			{
				// Navigate in to map item
				if (this.TargetItem is MapItemViewBase)
				{
					if (NavigationHelper.NavigateInMap(this.TargetItem, viewModel))
					{
						return;
					}
				}

				// Try navigate in by grid, if no success (target item wasn't found in a grid), do nothing.
				NavigationHelper.NavigateInGrid(this.TargetItem, viewModel.NavigatedView);
			}
		}

		/// <summary>
		/// The decoder call is started without waiting for it; FailOnFaulted handles the task if it
		/// faults.
		/// </summary>
		private void OpenOnDecoder(Client.Common.RubicDecoder.DecoderModel? decoderModel, ViewFrame? viewFrame)
		{
			if (decoderModel == null ||
				this.TargetItem == null)
			{
				return;
			}

			_ = this.decoderService.PresentViewFrameAsync(decoderModel, viewFrame).FailOnFaulted();
		}

		/// <summary>
		/// Decides what to open on the screen. A camera map item opens its camera. Any other map
		/// item opens its layout item. Other views are resolved to the navigated view or its inner
		/// child containing the target; a camera frame with a camera opens that camera, and
		/// anything else opens the resolved view's layout item.
		/// </summary>
		private void OpenOnScreen(Screen? screen)
		{
			if (screen == null ||
				this.TargetItem == null ||
				this.AssociatedObject.DataContext is not NavigationTabViewModelBase viewModel)
			{
				return;
			}

			if (this.TargetItem is MapItemViewBase)
			{
				if (this.TargetItem is CameraMapItemViewModel cameraMapItemViewModel)
				{
					this.openTabService.OpenCameraInScreen(screen, cameraMapItemViewModel.ViewFrame.Camera);
					return;
				}

				// Not in a camera, but some grid or sequence
				this.openTabService.OpenViewInScreen(screen, this.TargetItem.LayoutItem);

				return;
			}

			var viewForLayoutItem = this.TargetItem == viewModel.NavigatedView
				? this.TargetItem
				: NavigationHelper.GetInner(this.TargetItem, viewModel.NavigatedView);

			if (viewForLayoutItem == null)
			{
				return;
			}

			if (viewForLayoutItem.ViewFrame is CameraViewFrame cameraViewFrame && cameraViewFrame.Camera != null)
			{
				this.openTabService.OpenCameraInScreen(screen, cameraViewFrame.Camera);
				return;

			}

			this.openTabService.OpenViewInScreen(screen, viewForLayoutItem.LayoutItem);
		}

		private void OnContextMenuOpening(object? sender, ContextMenuEventArgs e)
		{
			NavigationTabViewModelBase? baseViewModel = this.AssociatedObject?.DataContext as NavigationTabViewModelBase;
			// When the view context menu is turned off in the navigation configuration, the menu
			// is emptied so nothing is shown.
			if (baseViewModel == null || !baseViewModel.NavigationConfiguration.IsViewContextMenuEnabled)
			{
				this.MenuItems.Clear();
				return;
			}

			// Walks up from the clicked element to the nearest data context that is a ViewBase.
			this.TargetItem = (e.OriginalSource as FrameworkElement).FindDataContextParent<ViewBase>();
			if (this.TargetItem != null)
			{
				this.TargetItem.IsContextMenuOpen = true;
			}

			this.UpdateContextMenuItems(this.TargetItem);
		}

		/// <summary>
		/// The open flag is reset only when the menu is enabled, matching the opening path, which
		/// sets it only in that case.
		/// </summary>
		private void OnContextMenuClosing(object? sender, ContextMenuEventArgs e)
		{
			NavigationTabViewModelBase? baseViewModel = this.AssociatedObject?.DataContext as NavigationTabViewModelBase;
			if (baseViewModel == null || !baseViewModel.NavigationConfiguration.IsViewContextMenuEnabled)
			{
				return;
			}

			if (this.TargetItem != null)
			{
				this.TargetItem.IsContextMenuOpen = false;
			}
		}
	}
}

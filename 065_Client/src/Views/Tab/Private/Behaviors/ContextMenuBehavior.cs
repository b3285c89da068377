/*
 * Builds the tab's context menu each time it opens. It starts from the bound TabMenuItems, then
 * adds per-view commands: navigate in and back, show on a screen or decoder, and open in a new
 * window. Last come the menu items that the clicked view and each of its ancestors contribute. The
 * clicked view is found from the event's original source and kept in TargetItem, whose
 * IsContextMenuOpen flag is set while the menu is shown and cleared on close or detach. Every
 * command's execute and can-execute delegate reads TargetItem and the tab's NavigatedView when it
 * runs, not when the menu is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using CA.Core.Properties;
using Client.Common.Cache.Permission;
using Client.Common.Decoder;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Tabs;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.HotSpot;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Cameras;
using Client.Views.Map.Label;
using Client.Views.Status;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Devices;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.Views.Tab.Private.Behaviors
{
    /// <summary>
    ///     Controls a context menu on a tabview.
    /// </summary>
    class ContextMenuBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Resolved once in the constructor and used for decoder lookup, filtering, tooltips and
        /// presentation.
        /// </summary>
        private readonly IDecoderService decoderService;
        private readonly IMoveTabService moveTabService;
        private readonly IOpenTabService openTabService;
        private readonly IUserPermissionsCacheService permissionCacheService;

        /// <summary>
        /// Registered without metadata, so MenuItems and TabMenuItems are null until bound; the
        /// menu code clears and enumerates them without null checks.
        /// </summary>
        private static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("MenuItems", typeof (ObservableCollection<MenuItemViewModel>), typeof (ContextMenuBehavior));
        private static readonly DependencyProperty TabMenuItemsProperty = DependencyProperty.Register("TabMenuItems", typeof (ObservableCollection<MenuItemViewModel>), typeof (ContextMenuBehavior));
        private static readonly DependencyProperty TargetItemProperty = DependencyProperty.Register("TargetItem", typeof (ViewBase), typeof (ContextMenuBehavior));

        /// <summary>
        /// Services come from the static resolver so the behavior can be created from XAML with no
        /// arguments.
        /// </summary>
        public ContextMenuBehavior()
        {
            moveTabService = ServiceResolver.Resolve<IMoveTabService>();
            openTabService = ServiceResolver.Resolve<IOpenTabService>();
            decoderService = ServiceResolver.Resolve<IDecoderService>();
            permissionCacheService = ServiceResolver.Resolve<IUserPermissionsCacheService>();
        }

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get { return (ObservableCollection<MenuItemViewModel>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }

        public ObservableCollection<MenuItemViewModel> TabMenuItems
        {
            get { return (ObservableCollection<MenuItemViewModel>)GetValue(TabMenuItemsProperty); }
            set { SetValue(TabMenuItemsProperty, value); }
        }

        public ViewBase TargetItem
        {
            get { return (ViewBase)GetValue(TargetItemProperty); }
            set { SetValue(TargetItemProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            AssociatedObject.ContextMenuClosing += OnContextMenuClosing;
        }

        /// <summary>
        /// Unhooking alone would leave a view flagged as having its menu open if the behavior is
        /// detached while the menu is shown, so the flag is reset here.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
            AssociatedObject.ContextMenuClosing -= OnContextMenuClosing;

            if (TargetItem?.IsContextMenuOpen == true)
            {
                TargetItem.IsContextMenuOpen = false;
            }
        }

        /// <summary>
        /// Items are appended in a fixed order: tab items, then navigation, screen and new-window
        /// commands, then the clicked view's own items and each parent's items walking up the
        /// Parent chain. A null item leaves the menu empty.
        /// </summary>
        private void UpdateContextMenuItems(ViewBase item, CancellationToken ct)
        {
            if (item == null)
            {
                MenuItems.Clear();
                return;
            }

            MenuItems.Clear();

            foreach (MenuItemViewModel menuItemViewModel in TabMenuItems)
            {
                MenuItems.Add(menuItemViewModel);
            }

            // Navigation defaults to on; only a MapViewModel parent can switch it off, and only
            // for its direct children.
            var isNavigationEnabled = true;
            var mapItem = item.Parent as MapViewModel;

            if (mapItem != null)
            {
                isNavigationEnabled = mapItem.IsNavigationEnabled;
            }

            // Aux device and label map items, and views without a ViewFrame, get none of the
            // navigation, screen or window commands. They still get tab items and their own menu
            // items.
            if (item is not AuxDeviceMapItemViewModel &&
                item is not LabelMapItemViewModel &&
                item.ViewFrame != null)
            {
                if (isNavigationEnabled)
                {
                    AddNavigationMenuItems();
                }
                
                AddScreenMenuItems(ct);
                AddShowInNewWindowMenuItem();
            }

            ViewBase currentView = item;
            // Decided once from the clicked view, so for a status view no separators are added
            // anywhere in the chain.
            var skipContextMenuItemSeparator = currentView is StatusViewModel;

            while (currentView != null)
            {
                // A separator goes before each ancestor's non-empty item list but never before the
                // clicked view's own items. Example: a grid cell with two items inside a grid with
                // one item gives cell items, a separator, then the grid item.
                if (currentView.MenuItems.Any() && currentView != item && !skipContextMenuItemSeparator)
                {
                    // Add separator
                    MenuItems.Add(new MenuItemViewModel());
                }

                foreach (MenuItemViewModel menuItem in currentView.MenuItems)
                {
                    MenuItems.Add(menuItem);
                }

                currentView = currentView.Parent;
            }
        }

        /// <summary>
        /// Adds one "show on screen" parent item whose children are one entry per available screen
        /// and one per eligible decoder. Nothing is added when there are no screens and no decoders
        /// at all.
        /// </summary>
        private void AddScreenMenuItems(CancellationToken ct)
        {
            IReadOnlyList<Screen> screens = moveTabService.GetPossibleScreens(AssociatedObject);
            // Starts empty, so views that can't be decoded only list screens.
            IEnumerable<DecoderModel> decoders = new List<DecoderModel>();
            ViewFrame viewFrame = TargetItem?.ViewFrame;

            if (viewFrame != null &&
                decoderService.IsViewDecodable(viewFrame, ct))
            {
                ServerId serverId = viewFrame.ServerId;

                // For camera frames, decoders are looked up by the camera's own server instead of
                // the frame's ServerId.
                if (viewFrame is CameraViewFrame cameraViewFrame)
                {
                    serverId = cameraViewFrame.CameraServerId;
                }

                decoders = decoderService.GetDecoders([serverId]);
            }

            if (!screens.Any() &&
                !decoders.Any())
            {
                return;
            }

            // The parent item carries no command; it only groups the screen and decoder children.
            var screenOutItem = new MenuItemViewModel(Resources.ViewGroupsControl_ShowOnScreen, null, null, string.Empty)
            {
                IsHiddenOnDisabled = true,
            };

            foreach (var screen in screens)
            {
                // Screens are shown 1-based: Index 0 becomes screen 1. Each lambda captures its
                // own loop's screen, and enablement is shared through CanOpenOnScreen.
                var screenItem = new MenuItemViewModel(
                    Resources.TabNavigationItem_Screen.FormatUI(screen.Index + 1),
                    UserInteractionTelemetryResources.MoveToScreen,
                    _ => OpenOnScreen(screen),
                    _ => CanOpenOnScreen(),
                    new ScreenToolTip(screen));
                
                screenOutItem.Items.Add(screenItem);
            }

            // Decoders are filtered by whether the current user can manage the system before any
            // status checks run.
            var allowedDecoders = decoderService.FilterDecodersWithAccess(permissionCacheService.TotalPermissions.CanManageSystem, decoders);

            foreach (var decoder in allowedDecoders)
            {
                // Only decoders that are online, not in maintenance, and accept this specific
                // frame are offered.
                if (decoder.NetworkStatus == NetworkStatus.Online &&
                    decoder.MaintenanceStatus == MaintenanceStatus.None &&
                    decoderService.OkToDecodeViews(decoder, [viewFrame]))
                {
                    // Unlike the screen entries, decoder entries have no can-execute delegate.
                    // They capture the frame and token from build time.
                    var decoderItem = new MenuItemViewModel(
                        header: decoder.Name,
                        telemetryName: UserInteractionTelemetryResources.ShowOnDecoder,
                        execute: _ => OpenOnDecoder(decoder, viewFrame, ct),
                        toolTipText: decoderService.GetDecoderTooltip(decoder, [viewFrame]));
                    
                    screenOutItem.Items.Add(decoderItem);
                }
            }

            MenuItems.Add(screenOutItem);
        }

        /// <summary>
        /// Map items can always be opened elsewhere. The navigated view itself only can if it is a
        /// navigation stop. Any other view needs an inner view that NavigationHelper.GetInner
        /// resolves under the navigated view. The new-window command uses the same rule.
        /// </summary>
        private bool CanOpenOnScreen()
        {
            ViewBase navigatedView = (AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigatedView;

            if (TargetItem is MapItemViewBase)
            {
                return true;
            }
            
            if (TargetItem == navigatedView)
            {
                return TargetItem?.IsNavigationStop == true;
            }

            return NavigationHelper.GetInner(TargetItem, navigatedView) != null;
        }

        /// <summary>
        /// Both items are hidden rather than greyed out when their can-execute check is false.
        /// </summary>
        private void AddNavigationMenuItems()
        {
            MenuItems.Add(new MenuItemViewModel(
                              Resources.Views_Navigate,
                              UserInteractionTelemetryResources.NavigateToView,
                              _ => Navigate(true),
                              _ => CanNavigateIn())
            {
                IsHiddenOnDisabled = true,
            });

            MenuItems.Add(new MenuItemViewModel(
                              Resources.Back,
                              UserInteractionTelemetryResources.BackToAllViews,
                              _ => Navigate(false),
                              _ => CanNavigateOut())
            {
                IsHiddenOnDisabled = true,
            });
        }

        /// <summary>
        /// Map items other than aux devices and labels can always navigate in. Other views qualify
        /// only when their inner view sits in a grid, directly or through a hot spot, and is not
        /// expanded yet.
        /// </summary>
        private bool CanNavigateIn()
        {
            ViewBase navigatedView = (AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigatedView;

            if (TargetItem == null ||
                navigatedView == null)
            {
                return false;
            }

            if (TargetItem is MapItemViewBase &&
                TargetItem is not AuxDeviceMapItemViewModel &&
                TargetItem is not LabelMapItemViewModel)
            {
                return true;
            }

            ViewBase innerView = NavigationHelper.GetInner(TargetItem, navigatedView);
            ViewBase parent = innerView?.Parent;

            // A hot spot between the inner view and its grid is skipped one level up.
            if (parent is HotSpotViewModel)
            {
                parent = innerView.Parent?.Parent;
            }

            // When GetInner returns null, parent is null and the check fails before innerView is
            // dereferenced.
            return parent is GridViewModel && innerView.IsExpanded == false;
        }

        /// <summary>
        /// For grid-hosted views this mirrors CanNavigateIn: back is available exactly when the
        /// inner view is expanded. Otherwise only non-map items can go back, and only if the tab's
        /// history allows it.
        /// </summary>
        private bool CanNavigateOut()
        {
            var tabViewModel = AssociatedObject?.DataContext as NavigationTabViewModelBase;
            ViewBase navigatedView = tabViewModel?.NavigatedView;

            if (TargetItem == null ||
                tabViewModel == null ||
                navigatedView == null)
            {
                return false;
            }

            ViewBase innerView = NavigationHelper.GetInner(TargetItem, navigatedView);
            ViewBase parent = innerView?.Parent;

            // If the parent is a hot spot, the grid is higher up the chain.
            if (parent is HotSpotViewModel)
            {
                parent = innerView.Parent?.Parent;
            }

            if (parent is GridViewModel)
            {
                return innerView.IsExpanded;
            }

            return TargetItem is not MapItemViewBase && tabViewModel.CanGoBack();
        }

        /// <summary>
        /// Forward tries map navigation first for map items and falls back to grid navigation. Back
        /// uses grid navigation only when the inner view is expanded, and switches to map
        /// navigation when that is skipped or returns false.
        /// </summary>
        private void Navigate(bool forward)
        {
            if (TargetItem == null || AssociatedObject.DataContext is not NavigationTabViewModelBase navigationViewModel)
            {
                return;
            }

            if (!forward)
            {
                var success = false;
                ViewBase? inner = NavigationHelper.GetInner(TargetItem, navigationViewModel.NavigatedView);
                
                if (inner?.IsExpanded == true)
                {
                    success = NavigationHelper.NavigateInGrid(TargetItem, navigationViewModel.NavigatedView);
                }

                if (!success)
                {
                    NavigationHelper.NavigateInMap(TargetItem, navigationViewModel);
                }

                return;
            }

            if (TargetItem is MapItemViewBase && NavigationHelper.NavigateInMap(TargetItem, navigationViewModel))
            {
                return;
            }

            NavigationHelper.NavigateInGrid(TargetItem, navigationViewModel.NavigatedView);
        }

        /// <summary>
        /// Shares CanOpenOnScreen with the screen entries, so both commands are available for the
        /// same views.
        /// </summary>
        private void AddShowInNewWindowMenuItem()
        {
            MenuItems.Add(new MenuItemViewModel(
                              Resources.OpenInNewWindow,
                              UserInteractionTelemetryResources.ShowInNewWindow,
                              _ => OpenViewInNewWindow(),
                              _ => CanOpenOnScreen())
            {
                IsHiddenOnDisabled = true,
            });
        }

        /// <summary>
        /// The presentation task is not awaited, so the menu command returns immediately.
        /// </summary>
        private void OpenOnDecoder(DecoderModel? decoderModel, ViewFrame viewFrame, CancellationToken ct)
        {
            if (decoderModel == null ||
                TargetItem == null)
            {
                return;
            }

            decoderService.PresentViewFramesAsync(TargetItem, decoderModel, [viewFrame], ct)
                .CrashOnFaulted();
        }

        /// <summary>
        /// Map items skip inner-view resolution. Cameras open directly, and other map items are
        /// wrapped in a new ViewGroupLayoutItem built from their frame. Other views resolve to the
        /// navigated view itself or the inner view below it.
        /// </summary>
        private void OpenOnScreen(Screen screen)
        {
            if (screen == null ||
                TargetItem == null ||
                AssociatedObject.DataContext is not NavigationTabViewModelBase navigationViewModel)
            {
                return;
            }

            if (TargetItem is MapItemViewBase)
            {
                if (TargetItem is CameraMapItemViewModel cameraMapItem)
                {
                    openTabService.OpenCameraInScreen(screen, cameraMapItem.ViewFrame.Camera);
                }
                else
                {
                    var layoutItem = new ViewGroupLayoutItem(TargetItem.LayoutItem.ViewFrame, 0);

                    openTabService.OpenViewInScreen(screen, layoutItem);
                }

                return;
            }

            ViewBase? view = TargetItem == navigationViewModel.NavigatedView
                                 ? TargetItem
                                 : NavigationHelper.GetInner(TargetItem, navigationViewModel.NavigatedView);

            if (view == null)
            {
                return;
            }

            // Only a camera frame with a non-null Camera opens as a camera; a camera frame without
            // one falls through to the layout-item path.
            if (view.ViewFrame is CameraViewFrame { Camera: { } camera1 })
            {
                openTabService.OpenCameraInScreen(screen, camera1);
            }
            else
            {
                openTabService.OpenViewInScreen(screen, view.LayoutItem);
            }
        }

        /// <summary>
        /// Follows the same resolution as OpenOnScreen but targets a new window instead of a
        /// screen.
        /// </summary>
        private void OpenViewInNewWindow()
        {
            if (TargetItem == null ||
                AssociatedObject.DataContext is not NavigationTabViewModelBase navigationViewModel)
            {
                return;
            }

            if (TargetItem is MapItemViewBase)
            {
                if (TargetItem is CameraMapItemViewModel cameraMapItem)
                {
                    openTabService.OpenCameraInNewWindow(cameraMapItem.ViewFrame.Camera);
                }
                else
                {
                    var layoutItem = new ViewGroupLayoutItem(TargetItem.LayoutItem.ViewFrame, 0);

                    openTabService.OpenViewInNewWindow(layoutItem);
                }

                return;
            }

            ViewBase? view = TargetItem == navigationViewModel.NavigatedView
                                 ? TargetItem
                                 : NavigationHelper.GetInner(TargetItem, navigationViewModel.NavigatedView);

            if (view == null)
            {
                return;
            }

            if (view.ViewFrame is CameraViewFrame { Camera: { } camera })
            {
                openTabService.OpenCameraInNewWindow(camera);
            }
            else
            {
                openTabService.OpenViewInNewWindow(view.LayoutItem);
            }
        }

        /// <summary>
        /// When the tab is not a navigation tab or has view menus disabled, the items are cleared
        /// so the menu shows nothing. TargetItem is left as it was.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (AssociatedObject?.DataContext is not NavigationTabViewModelBase viewModel ||
                !viewModel.NavigationConfiguration.IsViewContextMenuEnabled)
            {
                MenuItems.Clear();
                return;
            }

            // Walks up from the clicked element to the nearest data context that is a ViewBase.
            // Clicking outside any view yields null and an empty menu.
            TargetItem = (e.OriginalSource as FrameworkElement).FindDataContextParent<ViewBase>();

            if (TargetItem != null)
            {
                TargetItem.IsContextMenuOpen = true;
            }

            // No cancellation source is kept, so decoder checks and decoder presentation started
            // from this menu can't be cancelled by the behavior.
            UpdateContextMenuItems(TargetItem, CancellationToken.None);
        }
        
        /// <summary>
        /// TargetItem stays assigned after closing; only its open flag is reset.
        /// </summary>
        private void OnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (AssociatedObject?.DataContext is not NavigationTabViewModelBase viewModel ||
                !viewModel.NavigationConfiguration.IsViewContextMenuEnabled ||
                TargetItem == null)
            {
                return;
            }

            TargetItem.IsContextMenuOpen = false;
        }
    }
}

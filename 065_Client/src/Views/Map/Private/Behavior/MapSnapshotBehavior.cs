/*
 * Adds snapshot and export actions for a map view, reached either by a hotkey or by the map's own
 * context menu. Both paths capture the same image: they render the first Grid found inside the
 * attached Border into a bitmap and hand it to the snapshot or export services. The hotkey path
 * acts only when the bound MapViewModel is active or allowed to act in the background, and is
 * visible, navigated to and selected. The context-menu path rebuilds the bound MenuItems list each
 * time the menu opens. It adds the map-level entries only when no map item is selected, and only
 * when a permission cache exists for the view's server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Configuration.Server.UserPermission;
using Client.Common.Cache;
using Client.Common.Snapshots;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Customization;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Recordings.Data;
using Client.Recordings.Export;
using Client.Tabs;
using Client.Views.Data;
using Client.Views.OnScreenControl;
using Telvonex.UI.UIDispatcher;

namespace Client.Views.Map.Private.Behavior
{
    internal class MapSnapshotBehavior : BehaviorBase<Border>
    {
        /// <summary>
        /// Services resolved once in the constructor and shared by the hotkey handler, the menu
        /// commands and the snapshot capture.
        /// </summary>
        private readonly ISaveSnapshotService saveSnapshotService;
        private readonly IExportTabViewModel exportTabViewModel;
        private readonly IOpenTabService openTabService;
        private readonly IHotkeyService hotkeyService;
        private readonly IDispatcherService dispatcherService;
        private readonly ICacheService cacheService;
        private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
        private readonly ICustomizationClientSettings clientSettings;

        public MapSnapshotBehavior()
        {
            saveSnapshotService = ServiceResolver.Resolve<ISaveSnapshotService>();
            exportTabViewModel = ServiceResolver.Resolve<IExportTabViewModel>();
            openTabService = ServiceResolver.Resolve<IOpenTabService>();
            saveSnapshotService = ServiceResolver.Resolve<ISaveSnapshotService>();
            hotkeyService = ServiceResolver.Resolve<IHotkeyService>();
            dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
            cacheService = ServiceResolver.Resolve<ICacheService>();
            onScreenControlMenuItemService = ServiceResolver.Resolve<IOnScreenControlMenuItemService>();
            clientSettings = ServiceResolver.Resolve<ICustomizationClientSettings>();
        }

        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get => (ObservableCollection<MenuItemViewModel>) GetValue(MenuItemsProperty);
            set => SetValue(MenuItemsProperty, value);
        }

        /// <summary>
        /// Event subscriptions are paired one for one with the removals in Uninitialize. The hotkey
        /// service therefore stops calling this behavior once it is detached.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;

            hotkeyService.HotkeyTriggered += OnHotkeyTriggered;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;

            hotkeyService.HotkeyTriggered -= OnHotkeyTriggered;
        }

        /// <summary>
        /// Reacts only to the TakeSnapshot hotkey; every other hotkey name returns at once and is
        /// left unhandled for other listeners.
        /// </summary>
        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            if (e.Name != HotkeyName.TakeSnapshot)
            {
                return;
            }

            if (AssociatedObject.DataContext is not MapViewModel mapView ||
                (!mapView.IsActive && !clientSettings.JoystickBackgroundControl) ||
                mapView.Visibility != Visibility.Visible ||
                !mapView.IsNavigatedTo ||
                !mapView.IsSelected)
            {
                // Only handle the hotkey if the window is active or joystick background control is enabled, and the tab is selected and visible
                Log.Trace(() => $"Hotkey '{e.Name}' ignored: map view not active/visible/selected");
                return;
            }

            // GetSnapshot is called inside the queued lambda, not here, because WPF visuals can
            // only be rendered on their UI thread.
            dispatcherService.BeginDispatchOnUIThread(() => saveSnapshotService.TakeSnapshot(System.Windows.Application.Current.MainWindow, mapView.ViewFrame.Name, null, mapView.ViewFrame.Id, mapView.ViewFrame.ServerId, GetSnapshot()));
            // The event is marked handled as soon as the capture is queued, before the snapshot
            // has actually been taken.
            e.SetHandled();
        }

        /// <summary>
        /// Rebuilds the bound MenuItems collection each time the map's context menu is about to
        /// open, so it needs MenuItems to be set to a non-null collection.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!(AssociatedObject.DataContext is MapViewModel mapView))
            {
                return;
            }

            // Clearing first means that every early return below leaves an empty list rather than
            // stale entries from the last opening.
            MenuItems.Clear();

            // Only the first selected child counts; if several items are selected, the rest are
            // ignored.
            ViewBase selectedMapItem = mapView.Children.FirstOrDefault(c => c.IsSelected);
            if (selectedMapItem?.ViewFrame is CameraViewFrame cameraViewFrame)
            {
                // NOTE: We need to update the menu item in order to remove all echo menus from previous listboxmap menu.
                // This menu updates every time we change zoom/layout, because the other menu doesn't work correctly.
                onScreenControlMenuItemService.Camera = cameraViewFrame.Camera;
                // The feature-state update runs on a pool thread so that menu opening does not
                // wait for it, and the task itself is discarded.
                _ = Task.Run(onScreenControlMenuItemService.UpdateFeatureStatesAsync).CrashOnFaulted();
            }

            // A selected item of any kind suppresses the map-level snapshot and export entries.
            if (selectedMapItem != null)
            {
                return;
            }

            // If no permission cache exists yet for this view's server, the menu stays empty
            // instead of showing entries whose permissions are unknown.
            IUserPermissionCache userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(mapView.ViewFrame.ServerId);
            if (userPermissionCache == null)
            {
                return;
            }

            // Permissions are read once, when the menu opens, and captured by the predicates
            // below; a later change takes effect only when the menu next opens.
            bool canTakeSnapshot = userPermissionCache.Permissions.CanTakeSnapshot;
            // Export is offered if either recording export or incident-report creation is allowed.
            bool canExport = userPermissionCache.Permissions.CanExportRecordings || userPermissionCache.Permissions.CanCreateIncidentReport;

            MenuItems.Add(
                new MenuItemViewModel(
                    Resources.Views_TakeSnapshot,
                    UserInteractionTelemetryResources.TakeSnapshot,
                    _ => saveSnapshotService.TakeSnapshot(System.Windows.Application.Current.MainWindow, mapView.ViewFrame.Name, null, mapView.ViewFrame.Id, mapView.ViewFrame.ServerId, GetSnapshot()),
                    _ => canTakeSnapshot) { IsHiddenOnDisabled = true });
            // The export entry builds a request from the current snapshot, timestamped in UTC,
            // queues it on the export tab and then opens that tab.
            MenuItems.Add(
                new MenuItemViewModel(
                    Resources.Add_Snapshot_to_Export,
                    UserInteractionTelemetryResources.AddSnapshotToExport,
                    _ =>
                    {
                        try
                        {
                            ExportRequestParameters exportRequestParameters = new ExportRequestParameters(mapView.ViewFrame.Name, DateTime.UtcNow, GetSnapshot(), mapView.ViewFrame.ServerId);
                            exportTabViewModel.AddExportRequests(new List<ExportRequestParameters> { exportRequestParameters }, System.Threading.CancellationToken.None);
                            openTabService.OpenExportTab(false);
                        }
                        catch (Exception ex) when (ex.IsNotFatal())
                        {
                            // Exceptions that pass the IsNotFatal filter are logged as warnings so
                            // that a failed export request does not escape the menu command; all
                            // others propagate.
                            Log.Warn(ex);
                        }
                    },
                    _ => canExport) { IsHiddenOnDisabled = true });
        }

        /// <summary>
        /// Renders the first Grid found under the attached Border at 96 DPI. For example, an actual
        /// size of 800.7 by 450.2 yields an 800 by 450 pixel bitmap, because the casts truncate.
        /// </summary>
        private RenderTargetBitmap GetSnapshot()
        {
            System.Windows.Controls.Grid grid = AssociatedObject.FindChild<System.Windows.Controls.Grid>();
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int) grid.ActualWidth, (int) grid.ActualHeight, 96, 96, PixelFormats.Default);
            renderTargetBitmap.Render(grid);
            return renderTargetBitmap;
        }

        /// <summary>
        /// Backing dependency property for MenuItems, which lets XAML bind the menu's item list to
        /// this behavior.
        /// </summary>
        private static readonly DependencyProperty MenuItemsProperty =
            DependencyProperty.Register("MenuItems", typeof(ObservableCollection<MenuItemViewModel>), typeof(MapSnapshotBehavior));
    }
}

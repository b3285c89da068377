/*
 * Keeps a camera's map item in step with the camera. While loaded, it listens to camera, device
 * and recording-state changes and derives two things: a CompositeStatus, and a flag for flashing
 * the coverage area during motion, object detection or action rule recording. It watches the
 * flashing setting so the flag follows it. It also passes the on-screen control service's menu
 * items to this item and its responses to the parent map. OnLoaded and OnUnloaded attach and
 * detach the same handlers and must stay paired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Telvonex.Core.Logging;
using Client.Common.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.Customization;
using Client.Management.Common;
using Client.Views.Data;
using Client.Views.OnScreenControl;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Views.Map.Cameras;

public class CameraMapItemViewModel : MapItemViewBase
{
    private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
    /// <summary>
    /// Serializes the clear-and-refill of MenuItems, so overlapping MenuItemsUpdated notifications
    /// on this instance do not interleave.
    /// </summary>
    private readonly object menuItemsLock = new object();

    public CameraMapItemViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId, IOnScreenControlMenuItemService onScreenControlMenuItemService, ICustomizationClientSettings customizationClientSettings, Func<CameraModel, ICameraToolTipViewModel> cameraToolTipProvider)
        : base(layoutItem, parent, tabId)
    {
        this.onScreenControlMenuItemService = onScreenControlMenuItemService;
        CustomizationClientSettings = customizationClientSettings;
        // The tooltip is created once, and only if a camera frame exists at construction;
        // otherwise ToolTipViewModel stays null.
        if (ViewFrame?.Camera != null)
        {
            ToolTipViewModel = cameraToolTipProvider(ViewFrame.Camera);
        }
    }

    public override string TelemetryName => UserInteractionTelemetryResources.Camera;

    public CameraViewFrame ViewFrame => LayoutItem?.ViewFrame as CameraViewFrame;

    public ICameraToolTipViewModel ToolTipViewModel { get; }

    public ICustomizationClientSettings CustomizationClientSettings { get; }

    public CompositeStatus CompositeStatus
    {
        get => Get<CompositeStatus>();
        set => Set(value);
    }

    public bool MotionOrActionRuleActivity
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// True only for a placeholder device; a missing frame, camera or device counts as false.
    /// </summary>
    public bool IsCameraOnUnavailableServer => ViewFrame?.Camera?.Device?.IsPlaceholder ?? false;

    public override void OnLoaded()
    {
        base.OnLoaded();

        if (ViewFrame?.Camera != null)
        {
            // Every camera, device and recording-state event feeds one handler, which recomputes
            // both the status and the activity flag.
            ViewFrame.Camera.Updated += CameraOnUpdated;
            ViewFrame.Camera.Device.NetworkStatusUpdated += CameraOnUpdated;
            ViewFrame.Camera.Device.MaintenanceStatusUpdated += CameraOnUpdated;
            ViewFrame.Camera.Device.PlaceholderStatusUpdated += CameraOnUpdated;
            ViewFrame.Camera.RecordingStates.PropertyChanged += CameraOnUpdated;
        }

        // Listening to settings lets toggling the flashing option update the activity flag without
        // waiting for a camera event.
        CustomizationClientSettings.PropertyChanged += OnPropertyChanged;
        onScreenControlMenuItemService.MenuItemsUpdated += OnMenuItemsUpdated;
        onScreenControlMenuItemService.ResponseRetrieved += OnResponseRetrieved;
        onScreenControlMenuItemService.SubscribeToOnScreenControlsCacheEvent();

        MapViewModel mapViewModel = Parent as MapViewModel;

        // A parent that is not a map is logged, and the service is then not bound to the camera;
        // the handlers above stay attached.
        if (!(Parent is MapViewModel))
        {
            Log.Warn($"Could not cast Parent to MapViewModel. Parent type: {Parent.GetType()}");
        }

        if (mapViewModel != null)
        {
            if (ViewFrame?.Camera != null)
            {
                onScreenControlMenuItemService.SetCameraMapItem(mapViewModel, ViewFrame.Camera);
            }
        }

        // Computes the initial status and activity, since no event may arrive to set them.
        UpdateCameraStatus();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();

        if (ViewFrame?.Camera != null)
        {
            ViewFrame.Camera.Updated -= CameraOnUpdated;
            ViewFrame.Camera.Device.NetworkStatusUpdated -= CameraOnUpdated;
            ViewFrame.Camera.Device.MaintenanceStatusUpdated -= CameraOnUpdated;
            ViewFrame.Camera.Device.PlaceholderStatusUpdated -= CameraOnUpdated;
            ViewFrame.Camera.RecordingStates.PropertyChanged -= CameraOnUpdated;
        }

        CustomizationClientSettings.PropertyChanged -= OnPropertyChanged;
        onScreenControlMenuItemService.MenuItemsUpdated -= OnMenuItemsUpdated;
        onScreenControlMenuItemService.ResponseRetrieved -= OnResponseRetrieved;
        // Unbinds the service from this camera, so it no longer feeds an unloaded item.
        onScreenControlMenuItemService.UnsetDevice();
        onScreenControlMenuItemService.UnsubscribeToOnScreenControlsCacheEvent();
    }

    private void OnResponseRetrieved(object sender, OnScreenControlResponseEventArgs e)
    {
        (Parent as MapViewModel)?.OnScreenControlWindowViewModel?.AddResponse(e.Response);
    }

    private void OnMenuItemsUpdated(object sender, EventArgs e)
    {
        lock (menuItemsLock)
        {
            MenuItems.Clear();
            MenuItems.AddRange(onScreenControlMenuItemService.GetMenuItems());
        }
    }

    private void CameraOnUpdated(object sender, EventArgs eventArgs)
    {
        UpdateCameraStatus();
    }

    private void UpdateCameraStatus()
    {
        // Connected means the device is on the network, the camera is enabled and the user has
        // access. If any one of these fails, the status is Disconnected unless the server is
        // unavailable.
        bool isConnected = ViewFrame?.Camera != null &&
                           ViewFrame.Camera.Device.NetworkStatus == NetworkStatus.Connected && 
                           ViewFrame.Camera.IsEnabled && 
                           !ViewFrame.Camera.HasNoAccess;

        // Checks in priority order and the first match wins. For example, a placeholder camera
        // that is enabled and connected still shows UnavailableServer, while a connected,
        // accessible camera whose device is in maintenance shows Maintenance.
        if (IsCameraOnUnavailableServer)
        {
            CompositeStatus = CompositeStatus.UnavailableServer;
        }
        else if (!isConnected)
        {
            CompositeStatus = CompositeStatus.Disconnected;
        }
        else if (ViewFrame?.Camera?.Device?.MaintenanceStatus == MaintenanceStatus.InMaintenance)
        {
            CompositeStatus = CompositeStatus.Maintenance;
        }
        else
        {
            CompositeStatus = CompositeStatus.Ok;
        }
        // Activity is refreshed together with status, so recording-state changes reach the
        // flashing flag through the same handler.
        UpdateActivity();
    }

    private void UpdateActivity()
    {

        // Flashes only when the setting is on and at least one of motion, object detection or
        // action rule recording is InProgress. For example, with the setting off and motion
        // InProgress the flag is false; with the setting on and only action rule recording
        // InProgress it is true.
        MotionOrActionRuleActivity = CustomizationClientSettings.MapCoverageAreaFlashing &&
            (ViewFrame?.Camera?.RecordingStates?.MotionRecordingState == RecordingState.InProgress ||
            ViewFrame?.Camera?.RecordingStates?.ObjectDetectionRecordingState == RecordingState.InProgress ||
            ViewFrame?.Camera?.RecordingStates?.ActionRuleRecordingState == RecordingState.InProgress);
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the flashing setting affects this item; other setting changes are ignored.
        if (e.PropertyName == nameof(CustomizationClientSettings.MapCoverageAreaFlashing))
        {
            UpdateActivity();
        }
    }
}

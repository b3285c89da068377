/*
 * Keeps a map item for a non-camera device in step with that device. While loaded, it listens to
 * the device's update, network, maintenance and placeholder events and folds them into one
 * CompositeStatus. It also passes the on-screen control service's menu items to this item and its
 * responses to the parent map. OnLoaded and OnUnloaded must stay paired, because each attaches or
 * detaches the same handlers and binds or unbinds the service to this device.
 */
using System;
using System.Collections.Generic;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Customization;
using Client.Management.Common;
using Client.Views.Data;
using Client.Views.OnScreenControl;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Views.Map.AuxDevices
{
    public class AuxDeviceMapItemViewModel : MapItemViewBase
    {
        private readonly IOnScreenControlMenuItemService onScreenControlMenuItemService;
        /// <summary>
        /// Serializes the clear-and-refill of MenuItems, so two overlapping MenuItemsUpdated
        /// notifications on this instance do not interleave their clears and adds.
        /// </summary>
        private readonly object menuItemsLock = new object();

        public AuxDeviceMapItemViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId, IOnScreenControlMenuItemService onScreenControlMenuItemService, ICustomizationClientSettings customizationClientSettings)
            : base(layoutItem, parent, tabId)
        {
            this.onScreenControlMenuItemService = onScreenControlMenuItemService;
            CustomizationClientSettings = customizationClientSettings;
        }

        public override string TelemetryName => UserInteractionTelemetryResources.OtherDevice;

        /// <summary>
        /// Null when the layout item has no view frame or its frame is not a DeviceViewFrame. Every
        /// use below goes through null-conditional access, so a missing frame yields a Disconnected
        /// status rather than an exception.
        /// </summary>
        public DeviceViewFrame ViewFrame => LayoutItem?.ViewFrame as DeviceViewFrame;

        public ICustomizationClientSettings CustomizationClientSettings { get; }

        public CompositeStatus CompositeStatus
        {
            get => Get<CompositeStatus>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            if (ViewFrame?.Device != null)
            {
                // All four device events share one handler, because any of them can change the
                // composite status, which is recomputed from scratch each time.
                ViewFrame.Device.Updated += DeviceOnUpdated;
                ViewFrame.Device.NetworkStatusUpdated += DeviceOnUpdated;
                ViewFrame.Device.MaintenanceStatusUpdated += DeviceOnUpdated;
                ViewFrame.Device.PlaceholderStatusUpdated += DeviceOnUpdated;
            }

            onScreenControlMenuItemService.MenuItemsUpdated += OnMenuItemsUpdated;
            onScreenControlMenuItemService.ResponseRetrieved += OnResponseRetrieved;
            onScreenControlMenuItemService.SubscribeToOnScreenControlsCacheEvent();

            // The service is bound to this device (or to null) and the status is computed once
            // here, since no device event may arrive to set it.
            onScreenControlMenuItemService.SetAuxDeviceMapItem(Parent as MapViewModel, ViewFrame?.Device);

            UpdateDeviceStatusTemplate();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            if (ViewFrame?.Device != null)
            {
                ViewFrame.Device.Updated -= DeviceOnUpdated;
                ViewFrame.Device.NetworkStatusUpdated -= DeviceOnUpdated;
                ViewFrame.Device.MaintenanceStatusUpdated -= DeviceOnUpdated;
                ViewFrame.Device.PlaceholderStatusUpdated -= DeviceOnUpdated;
            }

            onScreenControlMenuItemService.MenuItemsUpdated -= OnMenuItemsUpdated;
            onScreenControlMenuItemService.ResponseRetrieved -= OnResponseRetrieved;
            // Mirrors OnLoaded: the handlers are removed and the service is unbound from this
            // device, so it no longer feeds an unloaded item.
            onScreenControlMenuItemService.UnsetDevice();
            onScreenControlMenuItemService.UnsubscribeToOnScreenControlsCacheEvent();
        }

        /// <summary>
        /// Forwards a control response to the parent map's on-screen control window, and does
        /// nothing if the parent is not a MapViewModel or has no window.
        /// </summary>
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

        private void DeviceOnUpdated(object sender, EventArgs eventArgs)
        {
            UpdateDeviceStatusTemplate();
        }

        /// <summary>
        /// Checks in priority order and the first match wins: placeholder gives UnavailableServer,
        /// then not connected gives Disconnected, then in maintenance gives Maintenance, else Ok.
        /// For example, a placeholder device that is connected and in maintenance still shows
        /// UnavailableServer, while a connected non-placeholder device in maintenance shows
        /// Maintenance.
        /// </summary>
        private void UpdateDeviceStatusTemplate()
        {
            bool isConnected = ViewFrame?.Device != null &&
                ViewFrame.Device.NetworkStatus == NetworkStatus.Connected;

            if (ViewFrame?.Device?.IsPlaceholder ?? false)
            {
                CompositeStatus = CompositeStatus.UnavailableServer;
            }
            else if (!isConnected)
            {
                CompositeStatus = CompositeStatus.Disconnected;
            }
            else if (ViewFrame?.Device?.MaintenanceStatus == MaintenanceStatus.InMaintenance)
            {
                CompositeStatus = CompositeStatus.Maintenance;
            }
            else
            {
                CompositeStatus = CompositeStatus.Ok;
            }
        }
    }
}

/*
 * Keeps a navigation tree item's icon and its camera snapshot up to date. On load the behavior
 * subscribes to the bound device's property changes and refreshes the icon. A change of
 * IconTemplateKey then triggers an icon refresh, queued on the dispatcher. Unloading drops that
 * subscription, and the Device property callback moves it to a new device while the element is
 * loaded. Snapshot requests go to the poster frame service on load and on visibility changes. They
 * are sent only when the element is loaded and visible, a camera is set, and the camera has no
 * snapshot yet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Management.Common.Devices;
using Client.Views.Data;
using System.Windows;
using System.Windows.Threading;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab.Navigation.Private.Behaviors
{
    public class CameraViewFrameBehavior : BehaviorBase<FrameworkElement>
    {
        #region Fields
        /// <summary>
        /// Resolved once per behavior instance in the constructor, from the service resolver.
        /// </summary>
        private readonly IPosterFrameService posterFrameService;

        public static readonly DependencyProperty CameraProperty = DependencyProperty.Register("Camera", typeof(CameraModel), typeof(CameraViewFrameBehavior));

        /// <summary>
        /// The change callback moves the PropertyChanged subscription from the old device to the
        /// new one, but only while the element is loaded.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register(nameof(Device), typeof(DeviceModel), typeof(CameraViewFrameBehavior), new FrameworkPropertyMetadata(null, OnDeviceChanged));
        #endregion

        #region Properties
        public CameraModel Camera
        {
            get => (CameraModel)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        public DeviceModel Device
        {
            get => (DeviceModel)GetValue(DeviceProperty);
            set => SetValue(DeviceProperty, value);
        }

        #endregion

        #region Lifecycle
        public CameraViewFrameBehavior()
        {
            posterFrameService = ServiceResolver.Resolve<IPosterFrameService>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;

            // Attaching to an element that is already loaded would otherwise miss the Loaded
            // event, leaving the device unsubscribed and no snapshot requested.
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
        }

        #endregion

        #region Private methods

        private void RefreshIcon()
        {
            // Does nothing unless the element is loaded and its data context is a NavigationItem;
            // the item's view frame does the actual icon refresh.
            if (AssociatedObject?.IsLoaded != true || AssociatedObject.DataContext is not NavigationItem navigationItem)
            {
                return;
            }

            navigationItem.ViewFrame?.RefreshIcon(new List<ViewFrame>());
        }

        private void UpdateSnapshot()
        {
            // Once the camera has a snapshot, later visibility changes request nothing more. A
            // hidden or unloaded element never triggers a request.
            if (AssociatedObject?.IsLoaded != true || !AssociatedObject.IsVisible || Camera == null || Camera.Snapshot != null)
            {
                return;
            }

            posterFrameService.UpdateCameraSnapshot(Camera);
        }

        #endregion

        #region Event callbacks

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateSnapshot();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Device != null)
            {
                // Pairs with the unsubscribe in OnUnloaded, so the device only holds this handler
                // while the element is loaded.
                Device.PropertyChanged += DeviceOnPropertyChanged;
                //Refresh icon in case Device changed while unloaded.
                RefreshIcon();
            }

            UpdateSnapshot();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (Device != null)
            {
                Device.PropertyChanged -= DeviceOnPropertyChanged;
            }
        }

        private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // While the element is not loaded nothing is rewired; OnLoaded will subscribe to
            // whichever device is current at that time.
            if (d is not CameraViewFrameBehavior behavior || behavior.AssociatedObject?.IsLoaded != true)
            {
                return;
            }

            if (e.OldValue is DeviceModel oldDevice)
            {
                oldDevice.PropertyChanged -= behavior.DeviceOnPropertyChanged;
            }

            if (e.NewValue is DeviceModel newDevice)
            {
                newDevice.PropertyChanged += behavior.DeviceOnPropertyChanged;
                behavior.RefreshIcon();
            }
        }

        private void DeviceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every other device property change is ignored.
            if (e.PropertyName != nameof(Device.IconTemplateKey))
            {
                return;
            }

            // Queued at ContextIdle on the behavior's dispatcher, so the refresh runs after
            // pending higher-priority work and outside the PropertyChanged call.
            Dispatcher.BeginInvoke(new Action(RefreshIcon), DispatcherPriority.ContextIdle);
        }

        #endregion
    }
}

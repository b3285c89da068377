/*
 * Backs a picker with camera, view and aux-device tabs that shows one server at a time. The
 * constructor fills the cameras, views and aux devices from the caches for the starting server,
 * selects the cameras tab, and then builds a server selector that offers only servers passing the
 * CanManageCameras check. Between OnLoaded and OnUnloaded, choosing another server reloads the
 * cameras and aux devices and reapplies the text filter. The views stay those of the starting
 * server. FilterText drives one free-text filter over camera names, device names and view-frame
 * names.
 */
namespace Client.Configuration.Cameras.ViewSettings.Private
{
    using System;
    using Client.Common;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Common.Cache;
    using Client.Common.Cache.Devices;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Common.UI.Controls;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.Management.Common.Devices;
    using static Client.Common.UI.Controls.ServerSelection.ServerSelectionControlParameters;

    public class ViewSelectionControlViewModel : ViewModelBase, IViewSelectionControlViewModel
    {
        private readonly ICacheService cacheService;
        private readonly IDeviceCacheService deviceCacheService;

        public ViewSelectionControlViewModel(
            ServerId serverId,
            ICacheService cacheService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider,
            IDeviceCacheService deviceCacheService)
        {
            this.cacheService = cacheService;
            this.deviceCacheService = deviceCacheService;
            // This collection is created once here and is only cleared and refilled later, so the
            // default view that SetFilterText filters keeps the same source across server changes.
            this.AuxDevicesCollectionView = new ConcurrentObservableCollection<DeviceModel>();

            // This call must come after the aux collection exists, because PopulateAuxDevices
            // clears and adds into it.
            this.PopulateCamerasAndViews(serverId);

            this.IsCamerasTabSelected = true;

            var serverSelectionControlParameters = new ServerSelectionControlParameters(
                serverId: serverId,
                canShowAll: false,
                permission: p => p.CanManageCameras);

            // The handler for this selector's change event is attached in OnLoaded, not here.
            this.ServerSelectionViewModel = serverSelectionViewModelProvider(serverSelectionControlParameters);
        }

        public bool IsCamerasTabSelected { get; set; }

        public bool IsViewsTabSelected { get; set; }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return this.Get<IServerSelectionControlViewModel>(); }
            set { this.Set(value); }
        }

        public bool IsAuxDevicesTabSelected { get; set; }

        // For proper navigation binding.
        public CameraModel SelectedCamera { get; set; }

        // For proper navigation binding.
        public ViewFrame SelectedViewFrame => this.SelectedView?.ViewFrame;

        // For proper navigation binding.
        public LayoutItem SelectedView
        {
            get { return this.Get<LayoutItem>(); }
            set { this.Set(value); }
        }

        // For proper navigation binding.
        public DeviceModel SelectedAuxDevice
        {
            get { return this.Get<DeviceModel>(); }
            set { this.Set(value); }
        }

        public string FilterText
        {
            get
            {
                return this.Property(() => this.FilterText);
            }

            set
            {
                this.Property(() => this.FilterText, value);
                // Assigning each Filter makes the views refresh with the new text. The lambdas
                // read FilterText each time they are evaluated, so they never hold an old value.
                this.SetFilterText();
            }
        }

        public ListCollectionView CameraCollectionView
        {
            get { return this.Get<ListCollectionView>(); }
            set { this.Set(value); }
        }

        public LayoutItemsCollection ViewsCollectionView
        {
            get { return this.Get<LayoutItemsCollection>(); }
            set { this.Set(value); }
        }

        public IConcurrentObservableCollection<DeviceModel> AuxDevicesCollectionView
        {
            get { return this.Get<IConcurrentObservableCollection<DeviceModel>>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Each of these flags is true only when its tab is active and something is chosen there.
        /// For example, a camera left selected while the views tab is active gives false.
        /// </summary>
        public bool IsCameraSelected => this.IsCamerasTabSelected && this.SelectedCamera != null;

        public bool IsAuxDeviceSelected => this.IsAuxDevicesTabSelected && this.SelectedAuxDevice != null;

        public bool IsViewSelected => this.IsViewsTabSelected && this.SelectedViewFrame != null;

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribing on load and unsubscribing on unload ties server changes to the time the
            // control is shown.
            this.ServerSelectionViewModel.ServerSelectionChanged += this.SelectedServerChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.ServerSelectionViewModel.ServerSelectionChanged -= this.SelectedServerChanged;
        }

        private void SetFilterText()
        {
            var view = this.CameraCollectionView;
            // CameraCollectionView is null when the server has no camera cache, so the camera
            // filter is skipped in that case.
            if (view != null)
            {
                view.Filter = o =>
                    o is CameraModel c &&
                    SearchControl.FreeTextSearch(this.FilterText, c.Name);
            }

            var deviceView = CollectionViewSource.GetDefaultView(this.AuxDevicesCollectionView);
            deviceView.Filter = o =>
                o is DeviceModel d &&
                SearchControl.FreeTextSearch(this.FilterText, d.Name);

            // GetDefaultView returns null for a null source, which happens when the view cache or
            // its root frame is missing.
            var viewsView = CollectionViewSource.GetDefaultView(this.ViewsCollectionView);
            if (viewsView != null)
            {
                // Items without a ViewFrame are hidden whatever the text is.
                viewsView.Filter = o =>
                    o is LayoutItem li &&
                    li.ViewFrame != null &&
                    SearchControl.FreeTextSearch(
                        this.FilterText,
                        li.ViewFrame.Name);
            }
        }

        private void SelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Only cameras and aux devices follow the new server. The views are left as they are.
            this.PopulateCamerasAndDevices(e.SelectedServerId);
            // A newly assigned camera view has no filter yet, so the current text is applied
            // again.
            this.SetFilterText();
        }

        private void PopulateCamerasAndDevices(ServerId serverId)
        {
            this.PopulateCameras(serverId);
            this.PopulateAuxDevices(serverId);
        }

        private void PopulateCamerasAndViews(ServerId serverId)
        {
            this.PopulateCameras(serverId);

            var viewCache = this.cacheService.GetCache<IViewCache>(serverId);
            // The null-conditional chain leaves the views collection null if the cache or the root
            // frame is missing.
            this.ViewsCollectionView = viewCache?.RootViewFrame?.AccessibleNonCameraAndGroupViewFrameLayoutItems;

            this.PopulateAuxDevices(serverId);
        }

        private void PopulateAuxDevices(ServerId serverId)
        {
            try
            {
                // This keeps the non-camera devices of this server. The query is deferred, so it
                // runs during AddRange, which is still inside the try.
                var devicesList = this.deviceCacheService.DeviceList.Where(d => !d.IsCamera && d.ServerId == serverId);
                this.AuxDevicesCollectionView.Clear();
                this.AuxDevicesCollectionView.AddRange(devicesList);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A non-fatal failure is only logged, and the collection keeps whatever state it
                // had reached.
                Log.Warn("Failed to get all aux devices. {0}", ex);
            }
        }

        private void PopulateCameras(ServerId serverId)
        {
            var cameraCache = this.cacheService.GetCache<ICameraCache>(serverId);
            // A missing cache gives null. Otherwise the cast requires AccessibleCameras to be a
            // ListCollectionView.
            this.CameraCollectionView = (ListCollectionView)cameraCache?.AccessibleCameras;
        }
    }
}

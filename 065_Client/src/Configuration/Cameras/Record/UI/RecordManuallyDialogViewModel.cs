/*
 * Backs a dialog that lists the non-virtual cameras of the selected server whose manual recording
 * rule is enabled, and starts, stops or toggles manual recording for the cameras the user selects.
 * PopulateCameraListAsync builds the rows from the camera cache, the cameras' recording storages
 * and a storage availability check, and SetRecordingCameraStatus sets every row's status. OnLoaded
 * fills the list and subscribes to server, recording, camera and recorder events, and OnUnloaded
 * removes those subscriptions and empties both collections. Event handlers either reload the list
 * or recompute one row's status, then ask WPF to requery whether the commands can run.
 */
namespace Client.Configuration.Cameras.Record.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Telemetering;
    using Client.Common.UI.Controls.CustomToolTip;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration.Cameras.Record.Data;
    using Client.Configuration.Cameras.Record.Process.Storage;
    using Client.Configuration.Rules.RuleHandling;
    using Client.Configuration.Storage.Management;
    using Client.Configuration.Storage.Management.Data;
    using Client.Configuration.Storage.Management.Private;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.StorageManagement;
    using WindowsClientApi.Video.Recording;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Bookmarks;

    public class RecordManuallyDialogViewModel : WindowViewModelBase, IRecordManuallyDialogViewModel
    {
        private readonly ICameraCacheService cameraCacheService;
        private readonly ICameraRecordingStorageService cameraRecordingStorageService;
        private readonly IManualRecorderService manualRecorderService;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<CameraModel, ICameraToolTipViewModel> toolTipProvider;
        private readonly Telvonex.ClientCommunication.Servers.IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        private readonly IStorageInformationService storageInformationService;
        private readonly IRuleService ruleService;
        /// <summary>
        /// Incremented at the start of every list load, so an older load still awaiting storage
        /// data can tell that a newer one has begun and stop adding rows.
        /// </summary>
        private int cameraListLoadGeneration;

        public RecordManuallyDialogViewModel(
            ICameraCacheService cameraCacheService,
            ICameraRecordingStorageService cameraRecordingStorageService,
            IManualRecorderService manualRecorderService,
            DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
            IDispatcherService dispatcherService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
            Telvonex.ClientCommunication.Servers.IServerInformationService serverInformationService,
            IViewService viewService,
            IStorageInformationService storageInformationService,
            IRuleService ruleService)
        {
            this.cameraCacheService = cameraCacheService;
            this.cameraRecordingStorageService = cameraRecordingStorageService;
            this.manualRecorderService = manualRecorderService;
            this.dispatcherService = dispatcherService;
            this.toolTipProvider = toolTipProvider;
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            this.storageInformationService = storageInformationService;
            this.ruleService = ruleService;

            // The selector's SelectedServerId decides which cameras are listed and which server
            // the start and stop requests go to.
            var serverSelectionParameters = new ServerSelectionControlParameters(true);
            this.ServerSelectionViewModel = dialogServerSelectionViewModelProvider(serverSelectionParameters);
            // Start is enabled only while a selected camera is Offline, stop only while one is
            // Recording, and toggle whenever anything is selected; reloading has no precondition.
            this.StartRecordingCommand = new RelayCommandAsync(this.StartRecordingAsync, this.CanStartRecoding);
            this.StopRecordingCommand = new RelayCommandAsync(this.StopRecordingAsync, this.CanStopRecoding);
            this.ToggleRecordingCommand = new RelayCommandAsync(this.ToggleRecordingAsync, this.CanToggleRecoding);
            this.ReloadListCommand = new RelayCommandAsync(this.PopulateCameraListAsync);
            this.Cameras = new ConcurrentObservableCollection<RecordManuallyCameraModel>();
            // Holds plain objects because the list view's selection is untyped; GetSelectedCameras
            // casts them back to rows.
            this.SelectedCameras = new System.Collections.ObjectModel.ObservableCollection<object>();
        }

        public IConcurrentObservableCollection<RecordManuallyCameraModel> Cameras
        {
            get => this.Get<IConcurrentObservableCollection<RecordManuallyCameraModel>>();
            set => this.Set(value);
        }

        public System.Collections.ObjectModel.ObservableCollection<object> SelectedCameras
        {
            get => this.Get<System.Collections.ObjectModel.ObservableCollection<object>>();
            set => this.Set(value);
        }

        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        public ICommand StartRecordingCommand { get; }

        public ICommand StopRecordingCommand { get; }

        public ICommand ToggleRecordingCommand { get; }

        public ICommand ReloadListCommand { get; }

        /// <summary>
        /// True from the start of a load until the newest load finishes; loads overtaken by a newer
        /// one leave it unchanged.
        /// </summary>
        public bool CameraListLoading
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Started without awaiting, before the event subscriptions below, so a camera event
            // arriving during the first load finds a partial or empty list and only updates rows
            // that already exist.
            this.PopulateCameraListAsync().CrashOnFaulted();
            this.ServerSelectionViewModel.ServerSelectionChanged += this.OnServerSelectionChanged;
            this.serverInformationService.ServerConnectionStateChanged += this.OnServerConnectionStateChanged;
            this.cameraCacheService.RecordingStateChanged += this.OnRecordingStateChanged;
            this.cameraCacheService.CamerasChanged += this.OnCamerasChanged;
            this.cameraCacheService.TelvonexRecorderNetworkStateChanged += this.OnTelvonexRecorderNetworkStateChangedEvent;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnServerSelectionChanged;
            this.serverInformationService.ServerConnectionStateChanged -= this.OnServerConnectionStateChanged;
            this.cameraCacheService.RecordingStateChanged -= this.OnRecordingStateChanged;
            this.cameraCacheService.CamerasChanged -= this.OnCamerasChanged;
            this.cameraCacheService.TelvonexRecorderNetworkStateChanged -= this.OnTelvonexRecorderNetworkStateChangedEvent;
            // Clearing here means the next OnLoaded builds the list from scratch instead of
            // showing stale rows.
            this.Cameras?.Clear();
            this.SelectedCameras?.Clear();
        }

        private async System.Threading.Tasks.Task PopulateCameraListAsync()
        {
            Log.Debug("Populating camera list.");
            // Example: load A takes generation 1, then the server changes and load B takes 2; when
            // A resumes after an await it reads 2, returns without adding rows, and leaves the
            // loading flag to B.
            var loadGeneration = System.Threading.Interlocked.Increment(ref this.cameraListLoadGeneration);
            this.CameraListLoading = true;
            // Rows already added by an overtaken load are removed here, and that load adds nothing
            // afterwards because of the generation check in the loop.
            this.Cameras?.Clear();
            this.SelectedCameras?.Clear();
            var availableCameras = this.cameraCacheService.CameraList
                .Where(c => c.ServerId == this.ServerSelectionViewModel.SelectedServerId && !c.IsVirtualCamera)
                .ToList();
            // Storages are fetched for every listed camera, including those the rule check below
            // then skips; a failed fetch yields an empty list.
            var cameraRecordingStorages = await this.GetCameraRecordingStoragesAsync(availableCameras);

            foreach (var camera in availableCameras)
            {
                // Cameras whose manual recording rule is disabled never get a row, so events for
                // them are ignored later.
                if (!camera.IsManualRecordingRuleEnabled)
                {
                    continue;
                }

                // A camera with no matching storage entry gets null, which IsStorageAvailableAsync
                // reports as unavailable, so an enabled camera shows Setup.
                var storage = cameraRecordingStorages.FirstOrDefault(c => c.CameraId == camera.Id)?.Storage;
                var isStorageAvailable = await this.IsStorageAvailableAsync(storage);
                // Checked after each await in the loop, because a newer load may have cleared the
                // list meanwhile and rows from this load would mix into its results.
                if (loadGeneration != System.Threading.Volatile.Read(ref this.cameraListLoadGeneration))
                {
                    return;
                }

                var status = SetRecordingCameraStatus(camera, isStorageAvailable);
                var recordingCamera = new RecordManuallyCameraModel(camera.Id, camera.Version, camera.ServerId, this.toolTipProvider, camera, status, storage);
                this.Cameras.Add(recordingCamera);
            }

            if (loadGeneration == System.Threading.Volatile.Read(ref this.cameraListLoadGeneration))
            {
                this.CameraListLoading = false;
            }
        }

        private async System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<CameraRecordingStorageModel>> GetCameraRecordingStoragesAsync(
            List<CameraModel> availableCameras)
        {
            // Starts as an empty list so a failed request still returns something the caller can
            // search, giving every camera a null storage.
            System.Collections.Generic.IReadOnlyList<CameraRecordingStorageModel> cameraRecordingStorages = new List<CameraRecordingStorageModel>();
            try
            {
                // Cameras without an Id are left out of the request, and their rows later find no
                // storage.
                var cameraIdDtos = availableCameras
                    .Where(c => c.Id.HasValue)
                    .Select(c => new WindowsClientApi.Common.IdDto((Guid)c.ServerId, c.Id!.Value))
                    .ToList();
                cameraRecordingStorages =
                    await this.cameraRecordingStorageService.GetCameraRecordingStoragesAsync(cameraIdDtos, System.Threading.CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to get camera recording storages.");
            }

            return cameraRecordingStorages;
        }

        /// <summary>
        /// Recorder-backed storage with a device id is asked about directly; if that request fails,
        /// the result falls back to the disk status check below. Example: a null storage skips both
        /// checks and yields false, since null does not equal DiskStatus.Ok.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsStorageAvailableAsync(StorageModel storage)
        {
            if (storage is { IsTelvonexRecorder: true, DeviceId: not null })
            {
                try
                {
                    return await this.storageInformationService.IsTelvonexRecorderAvailableAsync(storage.ToStorageIdDto());
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to get telvonex recorder status for deviceId {storage.DeviceId}. {e}");
                }
            }

            return storage?.DiskStatus == DiskStatus.Ok;
        }

        /// <summary>
        /// Disabled wins over everything else; otherwise a device in maintenance (unless manual
        /// recording is already Open), a device that is not Online, or unavailable storage all
        /// report Closed. Example: an enabled, online camera with available storage whose manual
        /// state is Open shows Recording, and the same camera in maintenance still shows Recording,
        /// but in maintenance with manual state Closed it shows Setup.
        /// </summary>
        private static RecordingStatus SetRecordingCameraStatus(CameraModel camera, bool isStorageAvailable = true)
        {
            if (!camera.IsEnabled)
            {
                return RecordingStatus.Disabled;
            }

            if ((camera.Device.MaintenanceStatus == MaintenanceStatus.InMaintenance &&
                 camera.RecordingStates.ManualRecordingState != RecordingState.Open) ||
                camera.Device.NetworkStatus != NetworkStatus.Online ||
                !isStorageAvailable)
            {
                return TranslateRecordingEnum(RecordingState.Closed);
            }

            return TranslateRecordingEnum(camera.RecordingStates.ManualRecordingState);
        }

        /// <summary>
        /// Closed and Opening both become Setup, Open becomes Recording, and Offline or any other
        /// value becomes Offline, so the start and stop commands never act on a Setup camera.
        /// </summary>
        private static RecordingStatus TranslateRecordingEnum(RecordingState state)
        {
            switch (state)
            {
                case RecordingState.Offline:
                    return RecordingStatus.Offline;
                case RecordingState.Closed:
                case RecordingState.Opening:
                    return RecordingStatus.Setup;
                case RecordingState.Open:
                    return RecordingStatus.Recording;
                default:
                    return RecordingStatus.Offline;
            }
        }

        #region StartRecording

        private bool CanStartRecoding()
        {
            // Offline is the only status that allows starting.
            return this.GetSelectedCameras().Any(c => c.Status == RecordingStatus.Offline);
        }

        private async System.Threading.Tasks.Task StartRecordingAsync()
        {
            Log.Info("ControlEvent - Start recordings");
            // The ids are taken from the current selection, and cameras that are disabled or have
            // no Id are dropped.
            var recordingCameraIdList = this.GetSelectedCameraIds();
            await this.StartRecordingAsync(recordingCameraIdList);
        }

        #endregion

        #region StopRecording

        private bool CanStopRecoding()
        {
            return this.GetSelectedCameras().Any(c => c.Status == RecordingStatus.Recording);
        }

        private async System.Threading.Tasks.Task StopRecordingAsync()
        {
            Log.Info("ControlEvent - Stop recordings");
            var recordingCameraIdList = this.GetSelectedCameraIds();
            await this.StopRecordingAsync(recordingCameraIdList);
        }

        #endregion

        #region ToggleRecording

        private bool CanToggleRecoding()
        {
            var canToggle = false;
            // The selection is read through the dispatcher; canToggle keeps false unless the
            // delegate has run by the time DispatchOnUIThread returns.
            this.dispatcherService.DispatchOnUIThread(() => { canToggle = this.SelectedCameras != null && this.SelectedCameras.Any(); });
            return canToggle;
        }

        private async System.Threading.Tasks.Task ToggleRecordingAsync()
        {
            Log.Info("ControlEvent - toggle recordings.");
            // Both id lists come from this single snapshot, so a camera stopped below is not
            // restarted in the same toggle, and Setup cameras are neither stopped nor started.
            var selectedCameras = this.GetSelectedCameras()?.Where(c => c.Camera.IsEnabled).ToList();
            var recordingCameraIdList = selectedCameras?.Where(c => c.Status == RecordingStatus.Recording && c.Id.HasValue).Select(c => c.Id.Value).ToList();

            if (recordingCameraIdList != null && recordingCameraIdList.Any())
            {
                // Stopping runs before starting, and each call handles its own failure by showing
                // a message, so a failed stop does not prevent the start.
                await this.StopRecordingAsync(recordingCameraIdList);
            }

            // Despite the name, only Offline cameras are selected for starting.
            var offlineAndSetupCameraIdList = selectedCameras?.Where(c => c.Status == RecordingStatus.Offline && c.Id.HasValue).Select(c => c.Id.Value).ToList();
            if (offlineAndSetupCameraIdList != null && offlineAndSetupCameraIdList.Any())
            {
                await this.StartRecordingAsync(offlineAndSetupCameraIdList);
            }
        }

        #endregion

        private List<RecordManuallyCameraModel> GetSelectedCameras()
        {
            // If the cast throws, the assignment never happens and the caller gets this empty list
            // rather than a partial one.
            var selectedCameras = new List<RecordManuallyCameraModel>();
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                // Use any cast as ListView ItemsSource collection does not have type associated
                try
                {
                    // Disabled cameras are filtered out here, so none of the commands can act on
                    // them.
                    selectedCameras = this.SelectedCameras?.Cast<RecordManuallyCameraModel>().Where(camera => camera.Camera.IsEnabled).ToList();
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Unable to convert object to {nameof(RecordManuallyCameraModel)}: {e}");
                }
            });

            return selectedCameras;
        }

        private List<int> GetSelectedCameraIds()
        {
            var selectedCameras = this.GetSelectedCameras();
            // A selected row without an Id is dropped, so the list can be shorter than the
            // selection.
            return selectedCameras?.Where(c => c.Camera.IsEnabled && c.Id.HasValue).Select(c => c.Id.Value).ToList();
        }

        private async System.Threading.Tasks.Task StartRecordingAsync(IList<int> recordingCameraIdList)
        {
            try
            {
                // An empty list skips the service call entirely, so no request and no error
                // message occur.
                if (recordingCameraIdList.Any())
                {
                    // The server id is read when the call is made, so changing the server
                    // selection while a command runs changes where later requests go.
                    await this.manualRecorderService.StartAsync(this.ServerSelectionViewModel.SelectedServerId, recordingCameraIdList);
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Failed to start manual recording. {0}", exception);
                // The warning box is shown through the UI dispatcher and owned by the
                // application's main window, since this code may resume off the UI thread.
                await this.dispatcherService.DispatchOnUIThreadAsync(() => this.viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                    Client.Properties.Resources.RecordManuallyDialog_StartFailed, Client.Properties.Resources.RecordManuallyDialog_RecordManually,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToStartRecording));
            }
        }

        private async System.Threading.Tasks.Task StopRecordingAsync(IList<int> recordingCameraIdList)
        {
            try
            {
                // Same empty-list guard as starting: nothing is sent for an empty selection.
                if (recordingCameraIdList.Any())
                {
                    await this.manualRecorderService.StopAsync(this.ServerSelectionViewModel.SelectedServerId, recordingCameraIdList);
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Failed to stop manual recording. {0}", exception);
                await this.dispatcherService.DispatchOnUIThreadAsync(() => this.viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                    Client.Properties.Resources.RecordManuallyDialog_StopFailed, Client.Properties.Resources.RecordManuallyDialog_RecordManually,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToStopRecording));
            }
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The newly selected server's own connection state decides the outcome: a connected
            // server is reloaded, and any other state just empties the list, leaving the selection
            // collection untouched.
            var serverConnectionState = this.serverInformationService.GetConnectionState(this.ServerSelectionViewModel.SelectedServerId);
            if (serverConnectionState == Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected)
            {
                this.PopulateCameraListAsync().CrashOnFaulted();
            }
            else
            {
                this.Cameras?.Clear();
            }
        }

        private void OnServerConnectionStateChanged(object sender, Telvonex.ClientCommunication.Servers.ServerConnectionStateChangedEventArgs e)
        {
            // This fires for a change on any server, so another server reconnecting also reloads
            // the list for the selected one.
            if (e.NewConnectionState == Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected &&
                e.PreviousConnectionState != Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected)
            {
                this.PopulateCameraListAsync().CrashOnFaulted();
            }

            // Any state other than Connected empties the list, unless the selected server is still connected.
            if (e.NewConnectionState != Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected &&
                this.serverInformationService.GetConnectionState(this.ServerSelectionViewModel.SelectedServerId) != Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected)
            {
                this.Cameras.Clear();
            }
        }

        /// <summary>
        /// Started without awaiting so the event source is not held up while storage availability
        /// is checked.
        /// </summary>
        private void OnRecordingStateChanged(object sender, RecordingStateChangedEventArgs e)
        {
            this.UpdateRecordingStatusAsync(e.Camera).CrashOnFaulted();
        }

        private void OnCamerasChanged(object sender, CamerasChangedEventArgs e)
        {
            // Each camera in the event is updated independently; cameras with no row in the list
            // are ignored rather than added.
            foreach (var cameraModel in e.Cameras)
            {
                this.UpdateRecordingStatusAsync(cameraModel).CrashOnFaulted();
            }
        }

        private async System.Threading.Tasks.Task UpdateRecordingStatusAsync(CameraModel cameraModel)
        {
            if (this.Cameras == null || !this.Cameras.Any())
            {
                return;
            }

            // Rows are matched by Id only, so the incoming model's state is applied to whichever
            // row has that camera Id.
            var camera = this.Cameras.FirstOrDefault(c => c.Id == cameraModel.Id);

            if (camera != null)
            {
                // Availability uses the storage recorded when the row was built, not storage data
                // from the event.
                var isStorageAvailable = await this.IsStorageAvailableAsync(camera.Storage);
                camera.Status = SetRecordingCameraStatus(cameraModel, isStorageAvailable);
                this.NotifyAllPropertiesChanged();
                // Requerying command availability on the UI thread lets start, stop and toggle
                // reflect the new status.
                await this.dispatcherService.DispatchOnUIThreadAsync(System.Windows.Input.CommandManager.InvalidateRequerySuggested);
            }
        }

        private void OnTelvonexRecorderNetworkStateChangedEvent(object sender, TelvonexRecorderChangedEventArgs e)
        {
            if (this.Cameras == null || !this.Cameras.Any())
            {
                return;
            }

            foreach (var camera in e.Cameras)
            {
                var recordManuallyCamera = this.Cameras.FirstOrDefault(c => c.Id == camera.Id);
                if (recordManuallyCamera != null)
                {
                    // Example: a recorder that is Online with a disk available but in maintenance
                    // mode gives false, so each of its enabled cameras in the list shows Setup.
                    var isAvailable = e.NetworkStatus == NetworkStatus.Online && e.IsDiskAvailable && !e.IsInMaintenanceMode;
                    recordManuallyCamera.Status = SetRecordingCameraStatus(camera, isAvailable);
                }
            }

            // Runs even when none of the event's cameras were in the list, so command availability
            // is always rechecked after a recorder event.
            this.dispatcherService.DispatchOnUIThread(System.Windows.Input.CommandManager.InvalidateRequerySuggested);
        }
    }
}

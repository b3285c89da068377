/*
 * Lists the recording disks of every known server and lets the user add, remove, reconnect and
 * edit them, and collect their non-indexed files. OnLoadedAsync subscribes to server events and
 * calls GetRecordingDisksAsync, which rebuilds Disks and a cloned snapshot in originalDisks. Each
 * command calls the recording disk service and then usually reloads through the same method, so
 * the server's state replaces local edits. The load, add, apply and update flows each own a
 * private flag, and the IsLoading property is recomputed as the OR of the others when one
 * finishes, so the busy indicator stays on while any of them runs. OnUnloaded must follow
 * OnLoadedAsync so the server event handlers are detached again.
 */
using Client.Configuration.Storage.Management.Private;
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using static Telvonex.Core.Contracts.Parameter;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using System.Globalization;
using Telvonex.UI.UIDispatcher;
using Client.Common.DatabaseHandling;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Video.Recording;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    /// <summary>
    /// Storage management page of the configuration tabs, shown only to users whose permissions
    /// allow system management (see HasAccess).
    /// </summary>
    [AcsOnly]
    internal class StorageManagementViewModel : StorageConfigurationItemBase
    {
        private readonly IRecordingDiskService recordingDiskService;
        private readonly ICameraRecordingStorageService cameraRecordingStorageService;
        /// <summary>
        /// Factories invoked each time a dialog opens; the returned view model is configured here
        /// before the dialog is shown.
        /// </summary>
        private readonly Func<AddRecordingDiskViewModel> addRecordingDiskViewModelProvider;
        private readonly Func<EditNetworkDiskViewModel> editNetworkDiskViewModelProvider;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly IDatabaseBackupService databaseBackupService;
        private readonly IProgressService progressService;
        private readonly INonIndexedFilesService nonIndexedFilesService;
        private readonly IDispatcherService dispatcherService;
        private readonly IUserPermissionService userPermissionService;
        /// <summary>
        /// Clones of the disks from the last reload that returned disks; HasChanged compares
        /// against them, and while it is empty Apply stays disabled.
        /// </summary>
        private IList<RecordingDiskModel> originalDisks = new List<RecordingDiskModel>();
        /// <summary>
        /// True between OnLoadedAsync and OnUnloaded; it gates the error message boxes in
        /// GetRecordingDisksAsync so reloads triggered after unload stay silent.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// One flag per running flow; whichever finishes sets IsLoading from the other three so a
        /// longer overlapping flow keeps the indicator on.
        /// </summary>
        private bool isUpdating;
        private bool isApplying;
        private bool isAdding;
        /// <summary>
        /// Private flag for the initial load, separate from the bindable IsLoading property that
        /// combines all flows.
        /// </summary>
        private bool isLoading;

        public StorageManagementViewModel(
            IRecordingDiskService recordingDiskService,
            ICameraRecordingStorageService cameraRecordingStorageService,
            Func<AddRecordingDiskViewModel> addRecordingDiskViewModelProvider,
            Func<EditNetworkDiskViewModel> editNetworkDiskViewModelProvider,
            IViewService viewService,
            IServerInformationService serverInformationService,
            IDatabaseBackupService databaseBackupService,
            IProgressService progressService,
            INonIndexedFilesService nonIndexedFilesService,
            IDispatcherService dispatcherService,
            IUserPermissionService userPermissionService)
        {
            this.recordingDiskService = recordingDiskService;
            this.cameraRecordingStorageService = cameraRecordingStorageService;
            this.addRecordingDiskViewModelProvider = addRecordingDiskViewModelProvider;
            this.editNetworkDiskViewModelProvider = editNetworkDiskViewModelProvider;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.databaseBackupService = databaseBackupService;
            this.progressService = progressService;
            this.nonIndexedFilesService = nonIndexedFilesService;
            this.dispatcherService = dispatcherService;
            this.userPermissionService = userPermissionService;

            AddDiskCommand = new RelayCommandAsync(AddDiskAsync);
            // Remove and collect are only enabled while a disk is selected.
            RemoveDiskCommand = new RelayCommandAsync(RemoveDiskAsync, () => SelectedDisk != null);
            CollectNonIndexedFilesCommand = new RelayCommandAsync(CollectNonIndexedFilesAsync, () => SelectedDisk != null);
            // Reconnect is enabled only for a selected network disk whose status is Offline or
            // OfflineRetrying.
            ReconnectNetworkShareCommand = new RelayCommandAsync(ReconnectNetworkShareAsync, () => CanReconnect(this.SelectedDisk));
            // Apply is enabled only when the selected disk's recording directory or max use
            // percent differs from the snapshot taken at the last reload.
            ApplyCommand = new RelayCommandAsync(ApplyAsync, () => SelectedDisk != null && HasChanged(SelectedDisk));
            Disks = new ConcurrentObservableCollection<RecordingDiskModel>();
        }

        public override string HelpIdentifier
        {
            get
            {
                return "manage_storage.html";
            }
        }

        public override string Title
        {
            get
            {
                return Resources.StorageConfigurationViewModel_Title;
            }
        }

        public override string ToolTip
        {
            get
            {
                return Resources.Configuration_StorageManagement_Infotext;
            }
        }

        public override ConfigureItemSortOrder Order
        {
            get
            {
                return ConfigureItemSortOrder.RecordingStorage;
            }
        }

        public ICommand ApplyCommand { get; }
        public ICommand AddDiskCommand { get; }
        public ICommand RemoveDiskCommand { get; }
        public ICommand ReconnectNetworkShareCommand { get; }

        public ICommand CollectNonIndexedFilesCommand { get; }

        public IConcurrentObservableCollection<RecordingDiskModel> Disks
        {
            get { return Get<IConcurrentObservableCollection<RecordingDiskModel>>(); }
            set { Set(value); }
        }

        public RecordingDiskModel SelectedDisk
        {
            get { return Get<RecordingDiskModel>(); }
            set
            {
                // Order matters: Username follows the new disk, then the change is raised for the
                // computed IsPasswordProtected, then credential display is kept only if the new
                // disk also has a user name. Example: moving from a disk with shown credentials to
                // one without a user name sets ShouldShowCredentials false, which clears Password.
                this.Username = value?.UserName;

                Set(value);
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsPasswordProtected)));

                this.ShouldShowCredentials = IsPasswordProtected && this.ShouldShowCredentials;
            }
        }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string Username
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IsPasswordProtected
        {
            // A null, empty or whitespace-only user name counts as not password protected.
            get { return !string.IsNullOrWhiteSpace(this.SelectedDisk?.UserName); }
        }

        public string Password
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool ShouldShowCredentials
        {
            get { return Get<bool>(); }
            set
            {
                // The selected disk's stored password is exposed only while credentials are shown;
                // hiding them sets Password to null.
                this.Password = value ? this.SelectedDisk?.Password : null;
                Set(value);
            }
        }

        public override async Task OnLoadedAsync()
        {
            // isLoaded is set before any reload so failures during the first load can show a
            // message box.
            isLoaded = true;
            IsLoading = true;
            isLoading = true;
            // Adding or removing a server reloads everything; connection state changes are handled
            // in OnServerStateChanged.
            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
            serverInformationService.ServerConnectionStateChanged += OnServerStateChanged;
            await GetRecordingDisksAsync();
            isLoading = false;
            // Another flow may have started while loading, so the indicator is recomputed from the
            // remaining flags instead of being cleared.
            IsLoading = isApplying || isUpdating || isAdding;
        }

        public override void OnUnloaded()
        {
            isLoaded = false;
            // Clearing the selection also clears Username and, through the setter chain, the shown
            // credentials.
            SelectedDisk = null;
            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;
            serverInformationService.ServerConnectionStateChanged -= OnServerStateChanged;
        }

        /// <summary>
        /// Only users who may manage the system see this page.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            // Event handlers are synchronous, so the reload task is not awaited and is passed to
            // FailOnFaulted.
            GetRecordingDisksAsync().FailOnFaulted();
        }

        private void OnServerStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only a real Connected to Disconnected transition marks the server's disks offline
            // locally, without a round trip.
            if (e.CurrentState == ServerConnectionState.Disconnected &&
                e.PreviousState == ServerConnectionState.Connected)
            {
                // Disks are matched by server id and copied with ToList before their status is
                // changed.
                foreach (var disk in Disks.Where(d => d.ServerId == e.ServerId).ToList())
                {
                    disk.Status = RecordingDiskStatus.Offline;
                }
            }
            // A reconnect reloads from the server so the disks get their real status back rather
            // than a guessed one.
            if (e.CurrentState == ServerConnectionState.Connected &&
                e.PreviousState == ServerConnectionState.Disconnected)
            {
                GetRecordingDisksAsync().FailOnFaulted();
            }
        }

        /// <summary>
        /// Only the recording directory and max use percent count as changes; credential or path
        /// edits made elsewhere do not enable Apply. A disk with no snapshot entry, or a null disk,
        /// reports no change.
        /// </summary>
        private bool HasChanged(RecordingDiskModel disk)
        {
            var originalDisk = originalDisks.FirstOrDefault(d => d?.Id == disk?.Id);
            if (originalDisk == null)
            {
                return false;
            }
            if (disk == null)
            {
                return false;
            }
            return disk.RecordingDirectory != originalDisk.RecordingDirectory ||
                disk.MaxUsePercent != originalDisk.MaxUsePercent;
        }

        private async Task AddDiskAsync()
        {
            var addRecordingDiskViewModel = addRecordingDiskViewModelProvider();
            // The dialog receives the current list of disks.
            addRecordingDiskViewModel.AlreadyAddedDisks = Disks;
            var result = viewService.ShowDialog<AddRecordingDiskDialog>(this, addRecordingDiskViewModel);
            // ShowDialog returns a nullable bool; only true reloads, so cancelling or closing the
            // dialog leaves the list untouched.
            if (result == true)
            {
                IsLoading = true;
                isAdding = true;
                await GetRecordingDisksAsync();
                isAdding = false;
                // Recomputed from the other flags so an overlapping apply, update or load keeps
                // the indicator on.
                IsLoading = isApplying || isUpdating || isLoading;
            }
        }

        private async Task CollectNonIndexedFilesAsync()
        {
            // Reached only with a disk selected, per the command predicate; exceptions from the
            // service are not caught here.
            await nonIndexedFilesService.CollectNonIndexedFilesAsync(new IdDto(SelectedDisk.ServerId, SelectedDisk.Id.Value));
        }

        private async Task ApplyAsync()
        {
            // Works on a clone so the values sent stay fixed even if the grid is edited while the
            // calls are awaited.
            RecordingDiskModel selectedDisk = SelectedDisk?.Clone() as RecordingDiskModel;
            if (selectedDisk == null)
            {
                return;
            }
            // The disk may have disappeared in a reload since it was selected; then nothing is
            // sent.
            if (!Disks.Contains(r => r.Id == selectedDisk.Id))
            {
                return;
            }
            // Saving a limit below the current recordings size needs confirmation, e.g. a size of
            // 120 GB against a limit of 100 GB shows an OK/Cancel warning.
            if (selectedDisk.RecordingsSize > selectedDisk.RecordingsLimit)
            {
                var result = MessageBoxResult.Yes;
                dispatcherService.DispatchOnUIThread(() => result = viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                    Resources.StorageConfigurationViewModel_RecordingLimitWarning,
                    Resources.CameraStorageViewModel_Recording_disks, MessageBoxButton.OKCancel,
                    MessageBoxImage.Exclamation));
                // Any answer other than OK, including Cancel, abandons the apply.
                if (result != MessageBoxResult.OK)
                {
                    return;
                }
            }
            IsLoading = true;
            isApplying = true;
            try
            {
                RecordingDiskDto recordingDiskDto = selectedDisk.ConvertToDto();
                // The service takes a list per server; only the edited disk is sent, then the
                // reload refreshes originalDisks so Apply disables again.
                await recordingDiskService.UpdateRecordingDisksAsync(selectedDisk.ServerId, new List<RecordingDiskDto> { recordingDiskDto });
                await GetRecordingDisksAsync();
            }
            catch (OperationCanceledException)
            {
                // We can silently ignore operation when cancelled.
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                    Resources.RecordingStorageSettings_Failed_Update,
                    Resources.CameraStorageViewModel_Recording_disks, MessageBoxButton.OK,
                    MessageBoxImage.Exclamation));
            }
            // Reached after success, cancellation or a non-fatal failure, so the flag is cleared
            // in all three cases.
            isApplying = false;
            IsLoading = isUpdating || isAdding || isLoading;
            // HasChanged depends on originalDisks, which raises no change notification, so WPF is
            // asked to re-evaluate the commands' CanExecute.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Used by reconnect with the live model rather than a clone; cancellation is checked once
        /// before the call and, like the applying flow, is swallowed.
        /// </summary>
        private async Task UpdateRecordingDiskAsync(RecordingDiskModel recordingDiskModel, CancellationToken ct)
        {
            if (recordingDiskModel == null || !Disks.Contains(r => r.Id == recordingDiskModel.Id))
            {
                return;
            }

            IsLoading = true;
            isUpdating = true;
            try
            {
                ct.ThrowIfCancellationRequested();

                RecordingDiskDto recordingDiskDto = recordingDiskModel.ConvertToDto();
                await recordingDiskService.UpdateRecordingDisksAsync(recordingDiskModel.ServerId, new List<RecordingDiskDto> { recordingDiskDto });
                await GetRecordingDisksAsync();
            }
            catch (OperationCanceledException)
            {
                // We can silently ignore operation when cancelled.
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                    Resources.RecordingStorageSettings_Failed_Update,
                    Resources.CameraStorageViewModel_Recording_disks, MessageBoxButton.OK,
                    MessageBoxImage.Exclamation));
            }
            // The flag is cleared after success, cancellation or failure alike.
            isUpdating = false;
            IsLoading = isApplying || isAdding || isLoading;
        }

        /// <summary>
        /// Rebuilds Disks from every server the user may manage. A failure listing server ids
        /// clears the list, with a message, only while the page is loaded; otherwise it returns and
        /// leaves the list as it was.
        /// </summary>
        private async Task GetRecordingDisksAsync()
        {
            var disks = new List<RecordingDiskDto>();

            List<ServerIdDto> serverIds;
            try
            {
                // Distinct keeps a server listed twice from being queried twice and its disks from
                // appearing twice.
                serverIds = serverInformationService.GetAllServerIds().Distinct()
                    .Select(s => new ServerIdDto(s)).ToList();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                if (isLoaded)
                {
                    dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(
                        System.Windows.Application.Current.MainWindow, Resources.CameraStorageViewModel_Failed_to_retrieve_recording_disks,
                        Resources.CameraStorageViewModel_Recording_disks,
                        MessageBoxButton.OK, MessageBoxImage.Exclamation));
                    Disks.Clear();
                }
                return;
            }

            // One server failing does not stop the others: its disks are left out, the rest are
            // shown, and a single message reports the failure.
            bool success = true;
            foreach (ServerIdDto serverId in serverIds)
            {
                try
                {
                    // Servers where the user cannot manage the system are skipped without counting
                    // as a failure.
                    if (await userPermissionService.CanManageSystemAsync(new ServerId(serverId.ServerId)))
                    {
                        IList<RecordingDiskDto> fetchedDisks = await recordingDiskService.GetRecordingDisksAsync(serverId, CancellationToken.None);
                        disks.AddRange(fetchedDisks);
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    success = false;
                }
            }

            if (!success && isLoaded)
            {
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(
                    System.Windows.Application.Current.MainWindow, Resources.CameraStorageViewModel_Failed_to_retrieve_recording_disks,
                    Resources.CameraStorageViewModel_Recording_disks,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation));
            }
            // The reload replaces the models with new instances, so the selection is remembered by
            // Id before clearing.
            var selectedDiskId = SelectedDisk?.Id;
            Disks.Clear();
            if (disks != null && disks.Any())
            {
                var serverInformations = serverInformationService.GetAllServerInformation();
                var folders = AcsDtoDOConverter.ConvertToRecordingDiskModels(disks, serverInformations);
                // The snapshot holds clones so later edits to the displayed models do not alter
                // what HasChanged compares against.
                originalDisks = folders.Select(d => d.Clone() as RecordingDiskModel).ToList();
                Disks.AddRange(folders);
            }
            // If the current selection is not in the rebuilt list, the entry with the remembered
            // Id is selected, or null when that disk no longer exists.
            if (!Disks.Contains(SelectedDisk))
            {
                this.SelectedDisk = Disks.FirstOrDefault(d => d.Id == selectedDiskId);
            }
        }

        /// <summary>
        /// Removal runs as a chain of checks: refuse if any camera stores to the disk, confirm and
        /// back up the databases if it holds files, release a network share, then remove on the
        /// server.
        /// </summary>
        private async Task RemoveDiskAsync()
        {
            Log.Info("ControlEvent - Remove disk");

            var selectedDisk = SelectedDisk;
            if (selectedDisk == null)
            {
                return;
            }

            IReadOnlyList<CameraRecordingStorageModel> cameraRecordingStorages;
            try
            {
                cameraRecordingStorages = await GetCameraRecordingStoragesAsync(selectedDisk);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                ShowDialogOkWarning(Resources.CameraStorageViewModel_Failed_to_retrieve_camera_recording_storage_settings);
                return;
            }
            // Example: a camera whose storage Id equals the disk's Id blocks removal with a
            // warning and nothing is changed.
            if (cameraRecordingStorages.Any(c => c.Storage?.Id == selectedDisk.Id))
            {
                ShowDialogOkWarning(Resources.RecordingStorageSettings_Failed_RemoveDiskCameraReference);
                return;
            }
            if (selectedDisk.HasFiles)
            {
                if (!ShowRemoveDiskWithRecordingsWarning())
                {
                    return;
                }
                // The backup runs inside a progress dialog before the disk is removed.
                await MakeDatabaseBackupAsync(selectedDisk);
            }
            if (selectedDisk.IsNetworkDisk)
            {
                try
                {
                    // A failure to release the share only warns; removal still proceeds.
                    await recordingDiskService.CancelConnectionAsync(selectedDisk.ServerId, selectedDisk.RootDirectory);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    ShowDialogOkWarning(GetNasCancellationFailureMessage(selectedDisk));
                    Log.Debug("Failed to cancel old network share connection");
                }
            }

            await RemoveDiskAsync(selectedDisk);
        }

        private Task MakeDatabaseBackupAsync(RecordingDiskModel selectedDisk)
        {
            return progressService.ShowProgressAsync(System.Windows.Application.Current.MainWindow, async (model, ct) =>
            {
                model.Title = Resources.RecordingStorageSettings_RemoveDisk_Title;
                model.Message = Resources.RecordingStorageSettings_RemoveDisk_Progress;
                // Sets the error message the progress model associates with exceptions of type
                // Exception.
                model.AddErrorMessage<Exception>(Resources.Device_Reload_Failed);

                // CancellationToken.None is passed, so the progress dialog's token does not reach
                // the backup.
                await databaseBackupService.BackupDatabasesAsync(selectedDisk.ServerId, CancellationToken.None);
            });
        }

        private async Task RemoveDiskAsync(RecordingDiskModel selectedDisk)
        {
            // Precondition from the statically imported Parameter contract; removal needs a disk
            // that has an Id.
            Requires(selectedDisk.Id != null);

            try
            {
                await recordingDiskService.RemoveRecordingDisksAsync(
                    selectedDisk.ServerId, selectedDisk.Id.Value);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                ShowDialogOkWarning(Resources.RecordingStorageSettings_Failed_RemoveDiskCameraReference);
                return;
            }
            // The model is removed locally only after the server call succeeded; no reload
            // follows.
            Disks.Remove(selectedDisk);
        }

        private async Task<IReadOnlyList<CameraRecordingStorageModel>> GetCameraRecordingStoragesAsync(RecordingDiskModel selectedDisk)
        {
            var getAllCameraRecordingStoragesAsync = await cameraRecordingStorageService.GetAllCameraRecordingStoragesAsync(
                selectedDisk.ServerId, CancellationToken.None);
            return getAllCameraRecordingStoragesAsync;
        }

        /// <summary>
        /// Re-checks CanReconnect because the status may change between enabling the command and
        /// the click.
        /// </summary>
        private async Task ReconnectNetworkShareAsync()
        {
            var selectedDisk = this.SelectedDisk;
            if (!CanReconnect(selectedDisk))
            {
                return;
            }

            Log.Info("ControlEvent - Try reconnect network disk");
            // Only when both credentials are null is a plain reconnect tried; an empty string
            // counts as a stored credential and goes straight to the dialog.
            if (selectedDisk.UserName == null && selectedDisk.Password == null)
            {
                 bool shouldReconnect = await TryReconnectWithoutCredentialsAsync(selectedDisk);
                if (shouldReconnect)
                {
                    // The disk exists and is accessible, so the unchanged model is sent back to
                    // the server and the list reloaded.
                    await UpdateRecordingDiskAsync(selectedDisk, CancellationToken.None);
                    return;
                }
            }

            Log.Info("ControlEvent - Edit credentials network disk");
            // Otherwise the edit dialog opens, prefilled with the disk's current path and
            // credentials.
            var editNetworkDiskViewModel = this.editNetworkDiskViewModelProvider();
            editNetworkDiskViewModel.ServerId = selectedDisk.ServerId;
            editNetworkDiskViewModel.NetworkPath = selectedDisk.RootDirectory;
            editNetworkDiskViewModel.UserName = selectedDisk.UserName;
            editNetworkDiskViewModel.Password = selectedDisk.Password;

            var result = viewService.ShowDialog<EditNetworkDiskDialog>(this, editNetworkDiskViewModel);
            if (result == true)
            {
                // The dialog's values are copied into the live model before the update is sent.
                selectedDisk.RootDirectory = editNetworkDiskViewModel.NetworkPath;
                selectedDisk.UserName = editNetworkDiskViewModel.UserName;
                selectedDisk.Password = editNetworkDiskViewModel.Password;

                await UpdateRecordingDiskAsync(selectedDisk, CancellationToken.None);
            }
        }

        private async Task<bool> TryReconnectWithoutCredentialsAsync(RecordingDiskModel selectedDisk)
        {
             var diskInfo = await recordingDiskService.GetNetworkDiskInfoAsync(
                     this, selectedDisk.ServerId, selectedDisk.RootDirectory, selectedDisk.UserName, selectedDisk.Password);
            // No disk information is treated as not reachable, which leads to the credentials
            // dialog.
            if(diskInfo == null)
            {
                return false;
            }
            return diskInfo.DiskExists && diskInfo.HasDiskAccess;

        }

        /// <summary>
        /// Example: a network disk with status Offline can reconnect; the same disk in any status
        /// other than Offline or OfflineRetrying, or a local disk, cannot.
        /// </summary>
        private static bool CanReconnect(RecordingDiskModel selectedDisk)
        {
            return selectedDisk != null && selectedDisk.IsNetworkDisk &&
                   (selectedDisk.Status == RecordingDiskStatus.Offline || selectedDisk.Status == RecordingDiskStatus.OfflineRetrying);
        }

        private static string GetNasCancellationFailureMessage(RecordingDiskModel selectedDisk)
        {
            // Regex.Unescape turns escape sequences in the resource text into real characters
            // before the root directory is formatted in.
            return string.Format(CultureInfo.InvariantCulture, Regex.Unescape(Resources.RecordingStorage_Failed_NasCancellation), selectedDisk.RootDirectory);
        }

        /// <summary>
        /// All warnings from the removal flow use the remove-disk title.
        /// </summary>
        private void ShowDialogOkWarning(string message)
        {
             dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(
                System.Windows.Application.Current.MainWindow, message,
                Resources.RecordingStorageSettings_RemoveDisk_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation));
        }

        private bool ShowRemoveDiskWithRecordingsWarning()
        {
            // Returns true only when the user answers Yes; No aborts the removal.
            var result = MessageBoxResult.Yes;
            dispatcherService.DispatchOnUIThread(() => result = viewService.ShowMessageBox(
                System.Windows.Application.Current.MainWindow,
                Regex.Unescape(Resources.RecordingStorageSettings_Warning_RemoveDiskWithRecordings),
                Resources.RecordingStorageSettings_RemoveDisk_Title,
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation));
            return result == MessageBoxResult.Yes;
        }
    }
}

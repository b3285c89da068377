/*
 * Backs a configuration page that lists recording storages from every known server the user may
 * manage. From the page the user can add a local disk or network share, remove a storage, change a
 * storage's recording folder and usage limit, reconnect an unavailable network share and collect
 * non-indexed files. OnLoadedAsync subscribes to server and device-cache events and runs the first
 * load, and OnUnloaded undoes the subscriptions. RefreshRecordingDisksAsync is the common path
 * behind loading, server and device events and most operations: it rebuilds Storages, refreshes
 * the originalDisks snapshot that HasChanged compares against, and re-selects the previously
 * selected storage. Long operations set a private busy flag and, when they end, recompute the
 * public IsLoading from the flags that are still set, so overlapping operations keep the page busy
 * until the last of them finishes.
 */
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Common;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hyperlink;
using Client.Application.Hyperlink.Commands;
using Client.Common.Cache.Devices;
using Client.Common.DatabaseHandling;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Storage.Management.Data;
using Client.Configuration.Storage.Management.Private;
using Client.Configuration.Storage.Management.StorageIdentity.Data;
using Client.Configuration.Storage.Management.StorageIdentity.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.UI;
using Telvonex.Core;
using WindowsClientApi.Common.ServerManagement;
using Client.Application.Help;

namespace Client.Configuration.Storage.Management.UI
{
    public class StorageManagementViewModel : StorageConfigurationItemBase, IWebSupport
    {
        /// <summary>
        /// Help topic opened by ShowRaidManual; it is separate from the "manage-storage" topic
        /// returned by HelpTopic.
        /// </summary>
        private const string ShowRaidHelpTopic = "configure-storage";
        private readonly Func<NetworkDiskCredentialsViewModel> networkDiskCredentialsViewModelProvider;
        private readonly IStorageFacade storageFacade;
        private readonly IStorageInformationService storageInformationService;
        private readonly Func<AddRecordingStorageDialogViewModel> addRecordingDiskViewModelProvider;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly IDatabaseBackupService databaseBackupService;
        private readonly IProgressService progressService;
        private readonly INonIndexedFilesService nonIndexedFilesService;
        private readonly IDispatcherService dispatcherService;
        private readonly IUserPermissionService userPermissionService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IHelpService helpService;

        /// <summary>
        /// Clones of the storages from the last refresh that returned at least one storage;
        /// HasChanged compares the live models against these by Id. An empty refresh leaves the
        /// previous snapshot in place.
        /// </summary>
        private IList<StorageModel> originalDisks;
        /// <summary>
        /// True between OnLoadedAsync and OnUnloaded; refresh failures show a message box only
        /// while this is set.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Each of these flags marks one operation in progress: update of a network share, apply,
        /// add, and the initial load. When an operation ends, IsLoading is set to the OR of the
        /// flags for the other operations.
        /// </summary>
        private bool isUpdating;
        private bool isApplying;
        private bool isAdding;
        private bool isLoading;
        
        /// <summary>
        /// Stores the services, builds the commands with their can-execute rules and passes the web
        /// hyperlink command to the list proxy. Nothing is selected yet, so the usage view model
        /// starts with a null storage.
        /// </summary>
        public StorageManagementViewModel(IStorageFacade storageFacade,
                                          Func<AddRecordingStorageDialogViewModel> addRecordingDiskViewModelProvider,
                                          Func<NetworkDiskCredentialsViewModel> networkDiskCredentialsViewModelProvider,
                                          IServerInformationService serverInformationService,
                                          IDatabaseBackupService databaseBackupService,
                                          IProgressService progressService,
                                          INonIndexedFilesService nonIndexedFilesService,
                                          IDispatcherService dispatcherService,
                                          IUserPermissionService userPermissionService,
                                          IStorageInformationService storageInformationService,
                                          IDeviceCacheService deviceCacheService,
                                          StorageManagementListCommandsProxy storageManagementListCommandsProxy,
                                          WebHyperlinkCommand webHyperlinkCommand,
                                          IHelpService helpService,
                                          IViewService viewService) : base(viewService)
        {
            this.deviceCacheService = deviceCacheService;
            this.storageFacade = storageFacade;
            this.addRecordingDiskViewModelProvider = addRecordingDiskViewModelProvider;
            this.networkDiskCredentialsViewModelProvider = networkDiskCredentialsViewModelProvider;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.databaseBackupService = databaseBackupService;
            this.progressService = progressService;
            this.nonIndexedFilesService = nonIndexedFilesService;
            this.dispatcherService = dispatcherService;
            this.userPermissionService = userPermissionService;
            this.storageInformationService = storageInformationService;
            this.helpService = helpService;
            originalDisks = new List<StorageModel>();

            AddDiskCommand = new RelayCommandAsync(AddStorageAsync);
            // Remove and collect need a selection. Reconnect is offered only for a network disk
            // that is unavailable or RAID degraded. Apply needs a selected storage that differs
            // from its snapshot while no load is running.
            RemoveDiskCommand = new RelayCommandAsync(DeleteStorageAsync, () => SelectedStorage != null);
            CollectNonIndexedFilesCommand = new RelayCommandAsync(CollectNonIndexedFilesAsync, () => SelectedStorage != null);
            ReconnectNetworkShareCommand = new RelayCommandAsync(ReconnectNetworkShareAsync, () => CanReconnect(SelectedStorage));
            ApplyCommand = new RelayCommandAsync(ApplyAsync, () => SelectedStorage != null && HasChanged(SelectedStorage) && !IsLoading);
            Storages = new ConcurrentObservableCollection<StorageModel>();
            WebHyperlinkCommand = webHyperlinkCommand;
            // This must run after WebHyperlinkCommand is assigned; otherwise the proxy would
            // receive null.
            CreateCommands(storageManagementListCommandsProxy);

            ShowRaidManualCommand = new RelayCommand(ShowRaidManual);

            SelectedStorageUsageViewModel = new StorageUsageViewModel();
            SelectedStorageUsageViewModel.StorageModel = SelectedStorage;

        }

        /// <summary>
        /// Reuses Apply's can-execute rule. Example: if the snapshot has MaxUsePercent 90 and the
        /// user edits it to 80, the result is true, unless IsLoading is set. The null-conditional
        /// covers calls made before ApplyCommand is assigned.
        /// </summary>
        public override bool HasUnsavedChanges => ApplyCommand?.CanExecute(null) ?? false;

        public override string HelpTopic => "manage-storage";

        public override string AutomationId => "manage_storage_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.StorageManagement;

        public override string Title => Resources.StorageConfigurationViewModel_Title;

        public override string ToolTip => Resources.Configuration_StorageManagement_Infotext;

        public override ConfigureItemId NavigationId => ConfigureItemId.StorageManagement;

        public ICommand AddDiskCommand { get; }

        public ICommand RemoveDiskCommand { get; }

        public ICommand ReconnectNetworkShareCommand { get; }

        public ICommand CollectNonIndexedFilesCommand { get; }
        public ICommand WebHyperlinkCommand { get; }
        public ICommand ShowRaidManualCommand { get; }

        public IConcurrentObservableCollection<StorageModel> Storages
        {
            get => Get<IConcurrentObservableCollection<StorageModel>>();
            set => Set(value);
        }

        public StorageModel SelectedStorage
        {
            get => Get<StorageModel>();
            set
            {
                Set(value);
                // RecorderDisplayAddress depends on the selection through RecorderDevice, so its
                // change is raised here by hand.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(RecorderDisplayAddress)));
                // Keeps the usage panel showing the same storage as the selection, including null.
                SelectedStorageUsageViewModel.StorageModel = value;
            }
        }

        public StorageUsageViewModel SelectedStorageUsageViewModel
        {
            get => Get<StorageUsageViewModel>();
            private set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Empty when nothing is selected or when the selection's device is not found in the device
        /// cache; otherwise the link name is built from the display address, main port and whether
        /// the protocol is HTTPS.
        /// </summary>
        public string RecorderDisplayAddress
        {
            get
            {
                if (RecorderDevice == null)
                {
                    return string.Empty;
                }

                return CA.Core.Text.FormattingTools.HyperlinkFormat.LinkName(RecorderDevice.DisplayAddress.ToString(), RecorderDevice.DeviceConnection.MainPort, RecorderDevice.DeviceConnection.Protocol == DeviceProtocol.Https);
            }
        }

        /// <summary>
        /// These web-support members read SelectedStorage and RecorderDevice without null checks,
        /// so they need a selection whose device is present in the device cache.
        /// </summary>
        public ServerId ServerId => SelectedStorage.ServerId;
        public int? WebDeviceId => RecorderDevice.Id;
        public string ModelName => RecorderDevice.Model;
        public string WebDisplayName => RecorderDevice.Name;

        /// <summary>
        /// An explicit link address wins. Otherwise the address is built from the connection's main
        /// address and port, with "https" for the Https protocol and "http" for anything else.
        /// Without a connection the result is empty.
        /// </summary>
        public string WebAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(RecorderDevice.LinkAddress))
                {
                    return RecorderDevice.LinkAddress;
                }

                DeviceConnection deviceConnection = RecorderDevice.DeviceConnection;
                if (deviceConnection == null)
                {
                    return string.Empty;
                }

                string host = deviceConnection.MainAddress;
                int port = deviceConnection.MainPort;
                string protocol = deviceConnection.Protocol == DeviceProtocol.Https ? "https" : "http";
                return CA.Core.Text.FormattingTools.HyperlinkFormat.GetWebAddressFormat(protocol, host, port);
            }
        }

        /// <summary>
        /// NotApplicable when there is no selection or its device is not cached.
        /// </summary>
        public ApiModeDto ApiMode => RecorderDevice?.ApiMode ?? ApiModeDto.NotApplicable;

        /// <summary>
        /// Looked up fresh from the device cache on every read, keyed by the selection's DeviceId
        /// and ServerId, so it always follows the current selection and cache contents.
        /// </summary>
        private DeviceModel RecorderDevice
        {
            get
            {
                if (SelectedStorage == null)
                {
                    return null;
                }

                return deviceCacheService.FindById(new Common.DeviceId(SelectedStorage.DeviceId, SelectedStorage.ServerId));
            }
            set => Set(value);
        }

        /// <summary>
        /// isLoaded is set first so that failures during the first refresh are shown to the user.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            isLoaded = true;
            IsLoading = true;
            isLoading = true;

            // Handlers are attached before the first fetch, so server or device changes during
            // that fetch trigger another refresh.
            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
            serverInformationService.ServerConnectionStateChanged += OnServerStateChanged;

            deviceCacheService.DevicesChanged += OnDevicesChanged;

            await RefreshRecordingDisksAsync();

            isLoading = false;
            // Stays busy if an add, apply or share update started while the load was running.
            IsLoading = isApplying || isUpdating || isAdding;
        }



        /// <summary>
        /// Clearing the selection also clears the usage view model. After isLoaded is false,
        /// refreshes still running no longer show error dialogs.
        /// </summary>
        public override void OnUnloaded()
        {
            isLoaded = false;
            SelectedStorage = null;

            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;
            serverInformationService.ServerConnectionStateChanged -= OnServerStateChanged;

            deviceCacheService.DevicesChanged -= OnDevicesChanged;
        }

        /// <summary>
        /// Only users who can manage the system see this page.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }
        
        private void CreateCommands(StorageManagementListCommandsProxy storageManagementListCommandsProxy)
        {
            storageManagementListCommandsProxy.WebHyperlinkCommand = WebHyperlinkCommand;
        }

        /// <summary>
        /// A refresh is started for each non-camera device that matches a listed storage by
        /// DeviceId and is not in maintenance mode. Several matching devices in one event start
        /// several refreshes. The refreshes are not awaited.
        /// </summary>
        private void OnDevicesChanged(object sender, DevicesEventArgs e)
        {
            foreach (DeviceModel device in e.Devices.Where(device => !device.IsCamera))
            {
                StorageModel oldStorage = Storages.FirstOrDefault(d => d.DeviceId == device.Id);
                if (oldStorage != null && device.MaintenanceStatus != MaintenanceStatus.MaintenanceMode)
                {
                    RefreshRecordingDisksAsync().CrashOnFaulted();
                }
            }
        }

        /// <summary>
        /// Refreshes first so the decision uses the server's current list. After the refresh,
        /// SelectedStorage may be a new instance for the same server and Id, or null if the storage
        /// is gone.
        /// </summary>
        private async Task DeleteStorageAsync()
        {
            Log.Info("ControlEvent - Delete storage");

            try
            {
                IsLoading = true;
                await RefreshRecordingDisksAsync();

                StorageModel diskToDelete = SelectedStorage;
                if (diskToDelete == null)
                {
                    Log.Info("Storage not selected, or storage was removed by another client");
                    return;
                }

                if (await CanDeleteStorageAsync(diskToDelete))
                {
                    await DeleteStorageAsync(diskToDelete);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                ShowDialogOkWarning(Resources.CameraStorageViewModel_FailedToRemoveStorage, UserInteractionTelemetryResources.FailedToRemoveStorage);
                Log.Warn($"Unable to remove storage, Exception: {e}");
            }
            finally
            {
                // Recomputes IsLoading from the other operation flags, because this operation sets
                // IsLoading directly and has no flag of its own.
                IsLoading = isApplying || isAdding || isLoading;
            }
        }

        /// <summary>
        /// Checks run in this order: a storage still used by cameras is refused with a warning; a
        /// storage without files is deleted without asking; a storage with files needs the user's
        /// consent, after which a database backup runs. Any non-fatal error here shows a retrieval
        /// warning and refuses the delete.
        /// </summary>
        private async Task<bool> CanDeleteStorageAsync(StorageModel diskToDelete)
        {
            try
            {
                if (!await IsStorageFreeFromCamerasAsync(diskToDelete))
                {
                    Log.Debug($"Can't delete storage because it's not free from cameras. Storage: {diskToDelete}");
                    return false;
                }

                if (await IsStorageFreeFromFilesAsync(diskToDelete))
                {
                    Log.Debug($"Deleting storage that is free from files. Storage: {diskToDelete}");
                    return true;
                }

                return await IsRemovalOfStorageWithFilesApprovedByUserAsync(diskToDelete);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                ShowDialogOkWarning(Resources.CameraStorageViewModel_FailedToRetrieveCameraRecordingStorageSettings, UserInteractionTelemetryResources.FailedToRetrieveCameraStorageSettings);
                return false;
            }
        }

        /// <summary>
        /// Shows the warning itself, so callers only need to stop when this returns false.
        /// </summary>
        private async Task<bool> IsStorageFreeFromCamerasAsync(StorageModel diskToDelete)
        {
            if (await HasCamerasAsync(diskToDelete))
            {
                ShowDialogOkWarning(Resources.RecordingStorageSettings_Failed_RemoveStorageCameraReference, UserInteractionTelemetryResources.FailedToRemoveActiveStorage);
                return false;
            }

            return true;
        }

        private async Task<bool> IsStorageFreeFromFilesAsync(StorageModel storage)
        {
            return !await storageFacade.HasFilesAsync(storage.ToStorageIdDto(), CancellationToken.None);
        }

        /// <summary>
        /// Returns true only after the user answers Yes and the server's database backup has been
        /// awaited.
        /// </summary>
        private async Task<bool> IsRemovalOfStorageWithFilesApprovedByUserAsync(StorageModel storage)
        {
            if (!ShowRemoveDiskWithRecordingsWarning())
            {
                Log.Debug($"User chose not to remove disk with recordings. Storage: {storage}");
                return false;
            }

            Log.Info($"Making backup because user chose to remove disk with recordings. Storage: {storage}");
            await MakeDatabaseBackupAsync(storage.ServerId);

            return true;
        }

        private Task<bool> HasCamerasAsync(StorageModel storage)
        {
            return storageFacade.HasCamerasAsync(storage.ToStorageIdDto(), CancellationToken.None);
        }

        /// <summary>
        /// The storage leaves the list only after the server call completes; if that call throws,
        /// the list is unchanged.
        /// </summary>
        private async Task DeleteStorageAsync(StorageModel storage)
        {
            await storageFacade.DeleteStorageAsync(storage.ToStorageRecordDto(), CancellationToken.None);
            Storages.Remove(storage);
        }

        /// <summary>
        /// A null dialog result counts as cancel. The add path is chosen by the runtime type of
        /// StorageToAdd, and any other type, including null, shows the add-failure message.
        /// </summary>
        private async Task AddStorageAsync()
        {
            AddRecordingStorageDialogViewModel addRecordingDiskViewModel = addRecordingDiskViewModelProvider();
            bool result = viewService.ShowDialog<AddRecordingStorageDialog>(this, addRecordingDiskViewModel) ?? false;

            if (result)
            {
                IsLoading = true; 
                switch (addRecordingDiskViewModel.StorageToAdd)
                {
                    case LocalDiskIdentityModel selectedDisk:
                        await AddLocalDisksAsync(selectedDisk);
                        break;
                    case NasIdentityModel selectedNas:
                        await AddNetworkDiskAsync(selectedNas, addRecordingDiskViewModel.UserName, addRecordingDiskViewModel.Password);
                        break;
                    default:
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToAddStorage);
                        break;
                }

                // The refresh runs after every confirmed dialog, even when adding failed, so the
                // list always shows the server's state.
                isAdding = true;
                await RefreshRecordingDisksAsync();
                isAdding = false;
                IsLoading = isApplying || isUpdating || isLoading;
            }
        }

        /// <summary>
        /// Failures are shown and swallowed so that the refresh in AddStorageAsync still runs.
        /// </summary>
        private async Task AddLocalDisksAsync(LocalDiskIdentityModel selectedDisk)
        {
            try
            {
                await storageFacade.AddLocalDiskAsync(selectedDisk.ToDto(), CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToAddStorage);
            }
        }

        /// <summary>
        /// Added and removed servers both rebuild the whole list from all current servers.
        /// </summary>
        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            RefreshRecordingDisksAsync().CrashOnFaulted();
        }

        private void OnServerStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only the Connected-to-Unavailable and Unavailable-to-Connected transitions are
            // handled. On loss, every listed storage of that server is marked unavailable
            // without a refetch, because the server cannot be reached.
            if (e.NewConnectionState == ServerConnectionState.Unavailable && e.PreviousConnectionState == ServerConnectionState.Connected)
            {
                Log.Debug("Lost server connection");
                foreach (StorageModel storage in Storages.Where(d => d.ServerId == e.ServerId).ToList())
                {
                    storage.DiskStatus = DiskStatus.Unavailable;
                }
            }

            // On reconnect the list is refetched, because the Unavailable status set on connection
            // loss exists only locally.
            if (e.NewConnectionState == ServerConnectionState.Connected && e.PreviousConnectionState == ServerConnectionState.Unavailable)
            {
                Log.Debug("Reconnected to the server");
                RefreshRecordingDisksAsync().CrashOnFaulted();
            }
        }

        /// <summary>
        /// Finds the snapshot by Id, null-safe on both sides. The result is true only when both
        /// models exist and RecordingDirectory or MaxUsePercent differ. Example: snapshot "D:\Rec"
        /// at 90 and live "D:\Rec" at 85 gives true; a storage absent from the snapshot gives
        /// false.
        /// </summary>
        private bool HasChanged(StorageModel storageModel)
        {
            StorageModel storageModelCopy = originalDisks.FirstOrDefault(d => d?.Id == storageModel?.Id);
            return storageModelCopy != null &&
                   storageModel != null &&
                   (storageModel.RecordingDirectory != storageModelCopy.RecordingDirectory || storageModel.MaxUsePercent != storageModelCopy.MaxUsePercent);
        }

        /// <summary>
        /// Errors are shown and swallowed so that AddStorageAsync still refreshes.
        /// </summary>
        private async Task AddNetworkDiskAsync(NasIdentityModel selectedNas, string userName, string password)
        {
            try
            {
                await storageFacade.AddNasAsync(selectedNas.ToDto(), userName, password);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToAddStorage);
            }
        }

        /// <summary>
        /// The storage must have an Id. The local function reads SelectedStorage when the progress
        /// service runs it, not when the command started. Errors are reported through the progress
        /// model's error message.
        /// </summary>
        private async Task CollectNonIndexedFilesAsync()
        {
            Asserter.Requires(SelectedStorage.Id.HasValue);

            await progressService.ShowProgressWithTelemetryAsync(this, ConfigureModel, UserInteractionTelemetryResources.CollectingFiles);

            async Task ConfigureModel(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Resources.RecordingsStorageSettings_CollectNonIndexedFiles_Title;
                model.Message = Resources.RecordingStorageSettings_CollectNonIndexedFiles_Progress;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_CollectNonIndexedFiles_Failed);
                await nonIndexedFilesService.CollectNonIndexedFilesAsync(new IdDto(SelectedStorage.ServerId, SelectedStorage.Id.Value));
            }
        }

        private async Task ApplyAsync()
        {
            // The apply works on a clone, so what is sent is the state at the moment Apply was
            // pressed, even if the refresh below replaces the live models.
            StorageModel selectedStorage = SelectedStorage?.Clone() as StorageModel;

            // Stops silently if nothing is selected or the storage has left the list since it was
            // selected.
            if (selectedStorage == null || !Storages.Contains(r => r.Id == selectedStorage.Id))
            {
                return;
            }
            
            // When recordings already exceed the new limit, only an OK answer continues. The Yes
            // default is not OK, so any other outcome cancels the apply.
            if (selectedStorage.RecordingsSize > selectedStorage.RecordingsLimit)
            {
                MessageBoxResult result = MessageBoxResult.Yes;
                dispatcherService.DispatchOnUIThread(() => { result = viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.StorageConfigurationViewModel_RecordingLimitWarning, Resources.CameraStorageViewModel_RecordingLocations, MessageBoxButton.OKCancel, MessageBoxImage.Warning, UserInteractionTelemetryResources.RecordingLimitSmallerThanRecordings); });
                if (result != MessageBoxResult.OK)
                {
                    return;
                }
            }

            IsLoading = true;

            isApplying = true;
            await progressService.ShowProgressWithTelemetryAsync(this, ConfigureModel, UserInteractionTelemetryResources.ApplyStorageChanges);
            isApplying = false;

            IsLoading = isUpdating || isAdding || isLoading;
            // Makes WPF re-evaluate the can-execute rules, so Apply turns off once the refreshed
            // snapshot matches the saved values.
            CommandManager.InvalidateRequerySuggested();

            async Task ConfigureModel(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Resources.StorageManagementViewModel_ApplyAsync_Update_storage_settings;
                model.Message = Resources.StorageManagementViewModel_ApplyAsync_Updating_storage_settings;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_Update_General);

                await storageFacade.UpdateStoragesAsync(selectedStorage.ToStorageRecordDto(), selectedStorage.RecordingDirectory, (int)selectedStorage.MaxUsePercent, ct);
                // Refreshing inside the progress step replaces originalDisks with the saved values
                // before the busy state ends.
                await RefreshRecordingDisksAsync();
            }
        }

        /// <summary>
        /// Ignores a storage that is no longer listed by Id. A cancellation is swallowed silently;
        /// other non-fatal errors show a warning on the UI thread. In both cases the flags are
        /// reset afterwards.
        /// </summary>
        private async Task ConnectNetworkShareAsync(StorageModel storageModel, string username, string password, CancellationToken ct)
        {
            if (storageModel == null || !Storages.Contains(r => r.Id == storageModel.Id))
            {
                return;
            }
            IsLoading = true;

            isUpdating = true;

            try
            {
                ct.ThrowIfCancellationRequested();

                await storageFacade.ConnectNasAsync(storageModel.ToStorageRecordDto(), storageModel.RootDirectory, username, password);
                await RefreshRecordingDisksAsync();
            }
            catch (OperationCanceledException)
            {
                // User aborted The operation
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.RecordingStorageSettings_Failed_Update_General, Resources.CameraStorageViewModel_RecordingLocations, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.CouldNotUpdateRecordingFolder));
            }

            isUpdating = false;
            IsLoading = isApplying || isAdding || isLoading;
        }

        /// <summary>
        /// If the server Ids cannot be read, the method returns without fetching; TryGetServerIds
        /// has already cleared the list when the page is loaded.
        /// </summary>
        private async Task RefreshRecordingDisksAsync()
        {
            if (!TryGetServerIds(out IReadOnlyList<ServerId> serverIds))
            {
                return;
            }
            Log.Debug("Will fetch recording storage");
            IReadOnlyList<StorageModel> disks = await GetStorageModelsAsync(serverIds);

            // The selection is captured before Clear, because clearing the bound list can reset
            // it.
            StorageModel selectedStorage = SelectedStorage;

            Storages.Clear();

            // When no storages come back, the list stays empty and originalDisks keeps its
            // previous content.
            if (disks.Any())
            {
                originalDisks = disks.Select(d => d.Clone() as StorageModel).ToList();
                Storages.AddRange(disks);
            }

            // Restores the selection by ServerId and Id. Example: server S with Id 3 was selected,
            // and the new list holds a new instance for S and 3, so that instance is selected; if
            // no storage matches, the selection becomes null.
            if (selectedStorage != null && !Storages.Contains(selectedStorage))
            {
                SelectedStorage = Storages.FirstOrDefault(d => d.ServerId == selectedStorage.ServerId && d.Id == selectedStorage.Id);
            }
        }

        /// <summary>
        /// Queries all servers concurrently and skips servers where the user cannot manage the
        /// system. Results are merged under a lock in the order the queries complete. A failing
        /// server does not discard the other servers' results, and at most one message box is shown
        /// for the whole call.
        /// </summary>
        private async Task<IReadOnlyList<StorageModel>> GetStorageModelsAsync(IReadOnlyList<ServerId> serverIds)
        {
            List<StorageModel> allStorageModels = new();
            bool success = true;

            await Task.WhenAll(serverIds.Select(async serverId =>
            {
                try
                {
                    if (await userPermissionService.CanManageSystemAsync(serverId))
                    {
                        IReadOnlyList<StorageModel> storageModels = await storageInformationService.GetStoragesAsync(serverId, CancellationToken.None);
                        lock (allStorageModels)
                        {
                            allStorageModels.AddRange(storageModels);
                        }
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to retrieve some recording storage: {e}");
                    // This flag is only ever set to false, so any failing server makes the final
                    // value false.
                    success = false;
                }
            }).ToList());

            if (!success && isLoaded)
            {
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.CameraStorageViewModel_FailedToRetrieveRecordingLocations, Resources.CameraStorageViewModel_RecordingLocations, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveRecordingLocation));
            }

            return allStorageModels;
        }
        
        private bool TryGetServerIds(out IReadOnlyList<ServerId> serverIds)
        {
            try
            {
                // ToList reads the Ids here, so errors raised while enumerating them are caught by
                // this method.
                serverIds = serverInformationService.GetAllServerIds().ToList();
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Debug($"Failed to get server ID's: {e}");
                if (isLoaded)
                {
                    dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.CameraStorageViewModel_FailedToRetrieveRecordingLocations, Resources.CameraStorageViewModel_RecordingLocations, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveRecordingLocation));
                    // Clears the list so no storages from an earlier fetch stay visible after the
                    // failure.
                    Storages.Clear();
                }
                serverIds = null;
                return false;
            }
        }

        /// <summary>
        /// Runs the backup of the given server's databases inside a progress dialog that shows the
        /// remove-storage title and message.
        /// </summary>
        private Task MakeDatabaseBackupAsync(ServerId serverId)
        {
            return progressService.ShowProgressWithTelemetryAsync(this, ConfigureModel, UserInteractionTelemetryResources.BackingUpDatabase);

            async Task ConfigureModel(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Resources.RecordingStorageSettings_RemoveStorage_Title;
                model.Message = Resources.RecordingStorageSettings_RemoveStorage_Progress;
                model.AddErrorMessage<Exception>(Resources.Device_Reload_Failed);
                await databaseBackupService.BackupDatabasesAsync(serverId, CancellationToken.None);
            }
        }
        
        /// <summary>
        /// Re-checks CanReconnect because the selection can change between the command's
        /// can-execute check and its run. If the stored credentials cannot be read, the error is
        /// logged and nothing else happens.
        /// </summary>
        private async Task ReconnectNetworkShareAsync()
        {
            StorageModel selectedStorage = SelectedStorage;
            if (!CanReconnect(selectedStorage))
            {
                return;
            }

            NasCredentialsDto credentials;
            try
            {
                credentials = await storageFacade.GetNasCredentialsAsync(new StorageIdDto(selectedStorage.ServerId, selectedStorage.Id.Value), CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get NAS credentials: {e}");
                return;
            }
            
            try
            {
                Log.Info("ControlEvent - Try reconnect network disk");
                // With no stored username or password, the share is first tried without
                // credentials. A reachable share connects at once; otherwise, or when credentials
                // are stored or an error occurs, the credentials dialog opens.
                if (credentials.Username == null && credentials.Password == null)
                {
                    if (await IsDiskReachableAsync(selectedStorage))
                    {
                        await ConnectNetworkShareAsync(selectedStorage, username: null, password: null, CancellationToken.None);
                        return;
                    }
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to reconnect to network disk: {e}");
            }

            Log.Info("ControlEvent - Edit credentials network disk");
            NetworkDiskCredentialsViewModel editCredentialsViewModel = networkDiskCredentialsViewModelProvider();
            // The dialog is prefilled with the current share path and the stored credentials; the
            // original path stays as a reference while the user may edit NetworkPath.
            editCredentialsViewModel.OriginalNetworkPath = selectedStorage.RootDirectory;
            editCredentialsViewModel.ServerId = selectedStorage.ServerId;
            editCredentialsViewModel.NetworkPath = selectedStorage.RootDirectory;
            editCredentialsViewModel.UserName = credentials.Username;
            editCredentialsViewModel.Password = credentials.Password;

            bool result = viewService.ShowDialog<NetworkDiskCredentialsDialog>(this, editCredentialsViewModel) ?? false;
            if (result)
            {
                // The edited path is written to the selected model before connecting, so
                // ConnectNetworkShareAsync uses the new path.
                selectedStorage.RootDirectory = editCredentialsViewModel.NetworkPath;
                await ConnectNetworkShareAsync(selectedStorage, editCredentialsViewModel.UserName, editCredentialsViewModel.Password, CancellationToken.None);
            }
        }

        /// <summary>
        /// A null result from the progress run counts as unreachable. Otherwise the disk must both
        /// exist and grant access.
        /// </summary>
        private async Task<bool> IsDiskReachableAsync(StorageModel selectedStorage)
        {
            Asserter.Requires(selectedStorage.Id.HasValue);
            DiskInfoDto info = await GetNasInfoAsync(selectedStorage.ServerId, selectedStorage.RootDirectory, username: null, password: null);
            if (info == null)
            {
                return false;
            }

            return info.DiskExists && info.HasDiskAccess;
        }

        /// <summary>
        /// Queries the share's disk information inside a progress dialog, passing the dialog's
        /// cancellation token to the request.
        /// </summary>
        private Task<DiskInfoDto> GetNasInfoAsync(ServerId serverId, string rootPath, string username, string password)
        {
            return progressService.ShowProgressWithTelemetryAsync(this, ConfigureModel, UserInteractionTelemetryResources.RetrievingRecordingStorageInformation);

            Task<DiskInfoDto> ConfigureModel(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Resources.RecordingStorageSettings_Title;
                model.Message = Resources.RecordingStorageSettings_GetStorageInfo;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetStorageInfo);
                return storageFacade.GetNetworkDiskInfoAsync(serverId, rootPath, username, password, ct);
            }
        }

        /// <summary>
        /// Example: a network disk with RaidDegraded gives true; a local disk with Unavailable
        /// gives false.
        /// </summary>
        private static bool CanReconnect(StorageModel selectedStorage)
        {
            return selectedStorage != null && selectedStorage.IsNetworkDisk &&
                   (selectedStorage.DiskStatus == DiskStatus.Unavailable || selectedStorage.DiskStatus == DiskStatus.RaidDegraded);
        }

        /// <summary>
        /// All warnings shown through this method use the remove-storage title, including those
        /// about failed retrieval.
        /// </summary>
        private void ShowDialogOkWarning(string message, string telemetryName)
        {
            dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBoxWithTelemetry(this, message, Resources.RecordingStorageSettings_RemoveStorage_Title, MessageBoxButton.OK, MessageBoxImage.Warning, telemetryName));
        }

        /// <summary>
        /// Regex.Unescape turns escape sequences in the resource text, such as \n, into real
        /// characters. The result is true only for a Yes answer.
        /// </summary>
        private bool ShowRemoveDiskWithRecordingsWarning()
        {
            MessageBoxResult result = MessageBoxResult.Yes;
            dispatcherService.DispatchOnUIThread(() =>
            {
                result = viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.RecordingStorageSettings_Warning_RemoveStorageWithRecordings_Pro),
                                                       Resources.RecordingStorageSettings_RemoveStorage_Title,
                                                       MessageBoxButton.YesNo,
                                                       MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveLocationContainingRecordings);
            });
            return result == MessageBoxResult.Yes;
        }

        private void ShowRaidManual()
        {
            helpService.ShowHelpTopic(ShowRaidHelpTopic);
        }
    }
}

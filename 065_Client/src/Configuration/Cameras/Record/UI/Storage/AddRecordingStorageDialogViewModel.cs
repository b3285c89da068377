/*
 * Drives the dialog that adds a recording storage to a chosen server, either one of its local
 * disks or a network share. Loading and each server change fetch the server's accessible storages
 * under a progress dialog, keep the local disks not yet in the database, and remember the shares
 * for duplicate checks. On OK the permission is checked again. Then a local disk is added
 * directly, or the share path is normalized, checked for duplicates, confirmed in a credentials
 * dialog and added. Add failures show a message box instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Controls.Progress;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Storage.Management.Data;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    internal class AddRecordingStorageDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IRecordingStorageService recordingStorageService;
        private readonly IUserPermissionService userPermissionService;
        private readonly Func<string, NetworkDiskCredentialsViewModel> networkDiskCredentialsViewModelProvider;
        /// <summary>
        /// Shares seen on the selected server, read only by IsNasAlreadyAdded; emptied when the
        /// permission check or the database query fails.
        /// </summary>
        private IReadOnlyList<NasIdentificationModel> nasesAlreadyAdded = new List<NasIdentificationModel>();
        private readonly IProgressService progressService;

        public AddRecordingStorageDialogViewModel(IViewService viewService, IRecordingStorageService recordingStorageService,
        DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider, IProgressService progressService, IUserPermissionService userPermissionService)
        {
            this.viewService = viewService;
            this.recordingStorageService = recordingStorageService;
            this.progressService = progressService;
            this.userPermissionService = userPermissionService;

            NetworkPath = @"\\";
            // LocalDisks must be non-null before anything sets IsHardDriveGroupSelected, whose
            // setter calls Any() on it.
            LocalDisks = new List<LocalDiskIdentificationModel>();
            
            // Factory used in ShowNetworkDiskCredentialsDialog, which passes it the current share
            // path.
            networkDiskCredentialsViewModelProvider = ServiceLocator.Get<Func<string, NetworkDiskCredentialsViewModel>>();

            var parameters = new ServerSelectionControlParameters(ServerId.Empty, true, permission => permission.CanManageSystem, false);
            ServerSelectionViewModel = dialogServerSelectionViewModelProvider(parameters);

            // The second argument ties the share-path rule to the network option: it is false
            // while the local-disk group is selected.
            RegisterValidators(() => NetworkPath, () => !IsHardDriveGroupSelected, new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
        }

        public static string Title => Resources.AddRecordingStorageViewModel_Title_AddNewRecordingStorage;

        public IEnumerable<LocalDiskIdentificationModel> LocalDisks
        {
            get => Get<IEnumerable<LocalDiskIdentificationModel>>();
            set => Set(value);
        }

        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        public LocalDiskIdentificationModel SelectedLocalDisk
        {
            get => Get<LocalDiskIdentificationModel>();
            set => Set(value);
        }

        public string NetworkPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string UserName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Password
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// With an empty LocalDisks, setting true stores false, so the local-disk group can never
        /// be selected without a disk to add.
        /// </summary>
        public bool IsHardDriveGroupSelected
        {
            get => Get<bool>();
            set
            {
                if (!LocalDisks.Any())
                {
                    value = false;
                }

                Set(value);
            }
        }

        /// <summary>
        /// Subscribes before loading the current server's lists; OnUnloaded removes the same
        /// handler.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
            await OnSelectedServerChangedAsync(ServerSelectionViewModel.SelectedServerId);
        }

        public override void OnUnloaded()
        {
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
        }

        /// <summary>
        /// Checks CanManageSystem again for the server selected now, which may differ from the one
        /// whose lists were loaded.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            var hasAccess = await userPermissionService.CanManageSystemAsync(ServerSelectionViewModel.SelectedServerId);
            if(!hasAccess)
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Server_No_Access, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            // Returns true once AddLocalDisksAsync finishes, and that method reports an add
            // failure only by message box.
            if (IsHardDriveGroupSelected)
            {
                await AddLocalDisksAsync();
                return true;
            }

            // Appends a trailing backslash, so \\nas\rec becomes \\nas\rec\. The duplicate check
            // trims it again, so it only changes the path passed on to the credentials dialog and
            // the NAS model.
            if (!NetworkPath.EndsWith(@"\", StringComparison.Ordinal))
                NetworkPath += @"\";

            if (IsNasAlreadyAdded())
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_NasAlreadyAdded, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            return await AddNetworkDiskAsync();
        }

        /// <summary>
        /// Matches a known share on the same server after trimming trailing slashes and backslashes
        /// from both paths: \\nas\rec\ and \\nas\rec/ both match \\nas\rec. The comparison is
        /// ordinal, so \\NAS\rec does not match.
        /// </summary>
        private bool IsNasAlreadyAdded() => nasesAlreadyAdded.Any(nas => nas.ServerId == ServerSelectionViewModel.SelectedServerId && nas.RootPath.TrimEnd('\\', '/') == NetworkPath.TrimEnd('\\', '/'));

        /// <summary>
        /// Event handlers cannot await, so the reload task is handed to FailOnFaulted.
        /// </summary>
        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            OnSelectedServerChangedAsync(e.SelectedServerId).FailOnFaulted();
        }

        /// <summary>
        /// Without permission the lists are emptied without contacting the server. Otherwise
        /// storages are fetched under a progress dialog whose error message covers any Exception.
        /// </summary>
        private async Task OnSelectedServerChangedAsync(ServerId serverId)
        {
            var hasPermission = await GetHasPermissionAsync(serverId);
            if (!hasPermission)
            {
                LocalDisks = new List<LocalDiskIdentificationModel>();
                SelectedLocalDisk = null;
                IsHardDriveGroupSelected = false;
                nasesAlreadyAdded = new List<NasIdentificationModel>();
                return;
            }
            var serverDiskModels = new List<LocalDiskIdentificationModel>();
            var storages = await progressService.ShowProgressAsync(this, (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.RecordingStorageSettings_GetStorageInfo;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetStorageInfo);
                return TryGetAccessibleStoragesAsync(serverId);
            });
            if (storages != null && storages.Any())
            {
                IReadOnlyList<StorageModel> storagesInDatabase;
                try
                {
                    storagesInDatabase = await recordingStorageService.GetRecordingStoragesAsync(serverId, CancellationToken.None, true);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to fetch storages from database: {e}");
                    // If the database query fails, the disk list and NAS list are emptied and the
                    // method returns early.
                    LocalDisks = new List<LocalDiskIdentificationModel>();
                    SelectedLocalDisk = null;
                    IsHardDriveGroupSelected = false;
                    nasesAlreadyAdded = new List<NasIdentificationModel>();
                    return;
                }

                // Drops a storage whose display name equals a stored root directory: with disks
                // named C:\ and D:\ and a stored root D:\, only C:\ remains. Shares are taken from
                // the unfiltered list.
                var validStorages = storages.Where(s => !storagesInDatabase.Select(d => d.RootDirectory).Contains(s.DisplayName)).ToList();
                serverDiskModels = validStorages.OfType<LocalDiskIdentificationModel>().ToList();
                nasesAlreadyAdded = storages.OfType<NasIdentificationModel>().ToList();
            }

            // LocalDisks is assigned first so the IsHardDriveGroupSelected setter tests the new
            // list. The first disk is preselected, and the group is chosen exactly when a disk
            // remains.
            LocalDisks = serverDiskModels;
            SelectedLocalDisk = serverDiskModels.FirstOrDefault();
            IsHardDriveGroupSelected = LocalDisks.FirstOrDefault() != null;
        }

        /// <summary>
        /// A failed query counts as no permission, which empties the lists.
        /// </summary>
        private async Task<bool> GetHasPermissionAsync(ServerId serverId)
        {
            try
            {
                return await userPermissionService.CanManageSystemAsync(serverId);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not load permissions for server {serverId}. {e}");
                return false;
            }
        }

        /// <summary>
        /// The task is returned unawaited, so the catch sees only exceptions thrown while the call
        /// starts. Null then reaches the caller's null check.
        /// </summary>
        private Task<IReadOnlyList<StorageIdentificationModel>> TryGetAccessibleStoragesAsync(ServerId serverId)
        {
            try
            {
                return recordingStorageService.GetAllAccessibleStoragesAsync(serverId, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to fetch storages: {e}");
                return null;
            }
        }

        /// <summary>
        /// The credentials dialog may edit the path and supplies the user name and password. The
        /// confirmed path is used as both display name and root path. A cancelled dialog gives
        /// false and adds nothing.
        /// </summary>
        private async Task<bool> AddNetworkDiskAsync()
        {
            var diskInfo = ShowNetworkDiskCredentialsDialog();
            if (diskInfo == null) return false;

            var nasModel = new NasIdentificationModel(ServerSelectionViewModel.SelectedServerId, NetworkPath, NetworkPath);
            try
            {
                await recordingStorageService.AddNasAsync(nasModel, UserName, Password, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            return true;
        }

        /// <summary>
        /// Adds SelectedLocalDisk, which the server reload preselects as the first disk.
        /// </summary>
        private async Task AddLocalDisksAsync()
        {
            try
            {
                await recordingStorageService.AddLocalDiskAsync(SelectedLocalDisk, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Copies the edited path, user name and password back only when the dialog returns true,
        /// then returns the DiskInfo filled by the credentials view model's connection test;
        /// otherwise returns null.
        /// </summary>
        private DiskInfoDto ShowNetworkDiskCredentialsDialog()
        {
            Log.Info("ControlEvent - Edit network disk");

            var dialogViewModel = networkDiskCredentialsViewModelProvider(NetworkPath);

            dialogViewModel.ServerId = ServerSelectionViewModel.SelectedServerId;
            dialogViewModel.NetworkPath = NetworkPath;

            var result = viewService.ShowDialog<NetworkDiskCredentialsDialog>(this, dialogViewModel);
            if (result == true)
            {
                NetworkPath = dialogViewModel.NetworkPath;
                UserName = dialogViewModel.UserName;
                Password = dialogViewModel.Password;
                return dialogViewModel.DiskInfo;
            }

            return null;
        }
    }
}

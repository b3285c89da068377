/*
 * Lets the user add one recording disk to a chosen server, either a local drive reported by that
 * server or a network share. OnLoadedAsync subscribes to server selection changes and loads drives
 * for the current server. Each load checks CanManageSystem, fetches the server's local disks
 * behind a progress dialog and filters them. It drops disks already in AlreadyAddedDisks and any
 * below the capacity floor, then decides whether the hard drive option is selected. OnOkAsync
 * checks the permission again and then branches. Local drives are sent directly. Network paths are
 * normalised and checked for duplicates, then passed through the EditNetworkDiskViewModel dialog
 * for credentials and disk info before the disk is sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AcsCore.RecordingStorage;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Server.UserPermission.UI;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    internal class AddRecordingDiskViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Recording directory name set on every disk added here, on both the local-drive path and
        /// the network-share path.
        /// </summary>
        private const string DefaultRecoringDirectory = "Recording";

        private readonly IViewService viewService;
        private readonly IRecordingDiskService recordingDiskService;
        private readonly IProgressService progressService;
        private readonly IUserPermissionService userPermissionService;

        /// <summary>
        /// Resolved through ServiceLocator rather than the constructor; ShowEditDialog calls it
        /// once for each network disk it adds.
        /// </summary>
        private readonly Func<EditNetworkDiskViewModel> editDiskViewModelProvider;

        public AddRecordingDiskViewModel(IViewService viewService,
                                         IRecordingDiskService recordingDiskService,
                                         DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
                                         IProgressService progressService,
                                         IUserPermissionService userPermissionService)
        {
            this.viewService = viewService;
            this.recordingDiskService = recordingDiskService;
            this.progressService = progressService;
            this.userPermissionService = userPermissionService;

            // The path field starts with the UNC prefix, so the user only types the server and
            // share part.
            NetworkPath = @"\\";
            // Both lists start empty rather than null, because the IsHardDriveGroupSelected setter
            // and OnOkAsync call Any on them before any drives are loaded.
            HardDrives = new List<RecordingDiskModel>();
            AlreadyAddedDisks = new List<RecordingDiskModel>();

            editDiskViewModelProvider = ServiceLocator.Get<Func<EditNetworkDiskViewModel>>();
            // The permission predicate checks CanManageSystem, the same right that OnOkAsync and
            // OnSelectedServerChangedAsync check again through userPermissionService.
            var parameters = new ServerSelectionControlParameters(ServerId.Empty, true, permission => permission.CanManageSystem, false);
            ServerSelectionViewModel = dialogServerSelectionViewModelProvider(parameters);

            // The share path validator runs only while the network option is active, so an
            // unfinished path does not count against adding a local drive.
            RegisterValidators(() => NetworkPath, () => !IsHardDriveGroupSelected, new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
        }

        public static string Title => Resources.AddRecordingDiskViewModel_Title_Add_new_recording_disk;
        public IEnumerable<RecordingDiskModel> HardDrives
        {
            get { return Get<IEnumerable<RecordingDiskModel>>(); }
            set { Set(value); }
        }
        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }
        public IEnumerable<RecordingDiskModel> AlreadyAddedDisks
        {
            get { return Get<IEnumerable<RecordingDiskModel>>(); }
            set { Set(value); }
        }
        public RecordingDiskModel SelectedDrive
        {
            get { return Get<RecordingDiskModel>(); }
            set { Set(value); }
        }
        public string NetworkPath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public string UserName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public string Password
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public bool IsHardDriveGroupSelected
        {
            get { return Get<bool>(); }
            set
            {
                // The hard drive option cannot be turned on while no local drives are listed. For
                // example, setting true with an empty HardDrives stores false, which leaves the
                // network option in effect.
                if (!HardDrives.Any())
                {
                    value = false;
                }

                Set(value);
            }
        }

        public override async Task OnLoadedAsync()
        {
            ((IServerSelectionControlViewModel)ServerSelectionViewModel).ServerSelectionChanged += OnSelectedServerChanged;
            // The handler runs only when ServerSelectionChanged is raised, so the drives for the
            // server already selected are loaded here explicitly.
            await OnSelectedServerChangedAsync(((IServerSelectionControlViewModel)ServerSelectionViewModel).SelectedServerId);
        }

        public override void OnUnloaded()
        {
            ((IServerSelectionControlViewModel)ServerSelectionViewModel).ServerSelectionChanged -= OnSelectedServerChanged;
        }

        protected override async Task<bool> OnOkAsync()
        {
            // The permission is checked again at confirmation, against the server selected at that
            // moment. Without the right, nothing is added and the method returns false.
            var canManageSystem = await userPermissionService.CanManageSystemAsync(((IServerSelectionControlViewModel)ServerSelectionViewModel).SelectedServerId);
            if (!canManageSystem)
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Server_No_Access, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            if (IsHardDriveGroupSelected)
            {
                // AddHardDriveAsync reports its own failure in a message box, so this branch
                // returns true whether or not the add succeeded.
                await AddHardDriveAsync();
                return true;
            }

            // The path is normalised in the property itself, for example from \\nas\share to
            // \\nas\share\, so the edit dialog and the saved disk both use that form.
            if (!NetworkPath.EndsWith("\\", StringComparison.Ordinal))
            {
                NetworkPath += "\\";
            }

            // A disk counts as a duplicate when it has the same server and an equal root directory
            // once trailing slashes of either kind are trimmed. Under this rule \\nas\share\
            // matches \\nas\share/. The string comparison is ordinal, so it is case-sensitive.
            if (AlreadyAddedDisks.Any(disk => disk.ServerId == ((IServerSelectionControlViewModel)ServerSelectionViewModel).SelectedServerId && disk.RootDirectory.TrimEnd('\\', '/') == NetworkPath.TrimEnd('\\', '/')))
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_DiskAlreadyAdded, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            return await AddNetworkDiskAsync();
        }

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The event handler is synchronous, so the load is started without awaiting it and the
            // task is handed to FailOnFaulted.
            OnSelectedServerChangedAsync(e.SelectedServerId).FailOnFaulted();
        }

        private async Task OnSelectedServerChangedAsync(ServerId serverId)
        {
            var canManageSystem = await userPermissionService.CanManageSystemAsync(serverId);
            if (!canManageSystem)
            {
                // Without the right, the drive list is cleared and no disks are fetched.
                HardDrives = new List<RecordingDiskModel>();
                return;
            }

            // 32L << 30 is 34,359,738,368, that is 32 × 2^30. Any drive whose Capacity is below
            // this value is left out of the list.
            const double minCapacity = 32L << 30;
            var serverDiskModels = new List<RecordingDiskModel>();

            // The progress model shows the failure text for any exception. The result may be null,
            // and the check below treats null like an empty list.
            var drivesInfo = await progressService.ShowProgressAsync<IList<RecordingDiskDto>>(this, (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.RecordingStorageSettings_GetDiskInfo;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetDiskInfo);
                return recordingDiskService.GetLocalDisksAsync(serverId, default);
            });

            if (drivesInfo != null && drivesInfo.Any())
            {
                var alreadyAddedIds = AlreadyAddedDisks.Select(d => d.Id);
                // Disks whose Id already appears in AlreadyAddedDisks are removed before
                // conversion, so they cannot be offered again.
                drivesInfo = drivesInfo.Where(d => !alreadyAddedIds.Contains(d.Id)).ToList();
                serverDiskModels = new List<RecordingDiskModel>(AcsDtoDOConverter.ConvertToRecordingDiskModels(drivesInfo)).Where(d => d.Capacity >= minCapacity).ToList();
            }

            HardDrives = serverDiskModels;
            // The first remaining drive becomes the selection. The hard drive option is turned on
            // only when at least one drive is left, otherwise the network option applies.
            SelectedDrive = serverDiskModels.FirstOrDefault();

            IsHardDriveGroupSelected = HardDrives.FirstOrDefault() != null;
        }

        private async Task<bool> AddNetworkDiskAsync()
        {
            // A null result means the credentials dialog was not confirmed, and nothing is added.
            var diskInfo = ShowEditDialog();
            if (diskInfo == null)
            {
                return false;
            }

            // Capacities arrive as text and are parsed with the invariant culture. A missing value
            // counts as 0.
            var totalCapacity = diskInfo.TotalCapacity != null ? long.Parse(diskInfo.TotalCapacity, CultureInfo.InvariantCulture) : 0L;
            var freeCapacity = diskInfo.FreeCapacity != null ? long.Parse(diskInfo.FreeCapacity, CultureInfo.InvariantCulture) : 0L;
            var recordingDiskStatus = GetRecordingDiskStatus(diskInfo);
            // The model carries ServerId.Empty; the target server is passed separately to
            // AddRecordingDisksAsync. The parsed capacities are cast to ulong to derive the
            // default maximum use percent. The path, user name and password come from this dialog.
            var newDisk = new RecordingDiskModel(default, default, ServerId.Empty, totalCapacity, freeCapacity, recordingDiskStatus, RecordingStorageUtilities.GetDefaultMaxUsePercent((ulong)freeCapacity, (ulong)totalCapacity), DefaultRecoringDirectory, 0, false, NetworkPath, default, UserName, Password, null);
            var newDiskDto = AcsDtoDOConverter.ConvertToDto(newDisk);

            try
            {
                await recordingDiskService.AddRecordingDisksAsync(((IServerSelectionControlViewModel)ServerSelectionViewModel).SelectedServerId, new List<RecordingDiskDto> { newDiskDto });
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A failed add is reported here, but the method still returns true afterwards.
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            return true;
        }

        /// <summary>
        /// This is reached only when the hard drive option is selected, which requires a non-empty
        /// list, so SelectedDrive holds a drive. The drive model is changed in place before
        /// conversion, and it is sent to its own ServerId.
        /// </summary>
        private async Task AddHardDriveAsync()
        {
            SelectedDrive.MaxUsePercent = RecordingStorageUtilities.GetDefaultMaxUsePercent((ulong)SelectedDrive.Free, (ulong)SelectedDrive.Capacity);
            SelectedDrive.RecordingDirectory = DefaultRecoringDirectory;

            var newDiskDto = AcsDtoDOConverter.ConvertToDto(SelectedDrive);
            try
            {
                await recordingDiskService.AddRecordingDisksAsync(SelectedDrive.ServerId, new List<RecordingDiskDto> { newDiskDto });
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_Add, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// The checks run in a fixed order of precedence. A disk with access that is below both the
        /// total and the free minimum reports MinimumTotalBelow. A disk without access reports
        /// InvalidDrive whatever its sizes.
        /// </summary>
        private static RecordingDiskStatus GetRecordingDiskStatus(DiskInfoDto diskInfo)
        {
            if (!diskInfo.HasDiskAccess)
            {
                return RecordingDiskStatus.InvalidDrive;
            }

            if (diskInfo.IsMinimumTotalBelow)
            {
                return RecordingDiskStatus.MinimumTotalBelow;
            }

            if (diskInfo.IsMinimumFreeBelow)
            {
                return RecordingDiskStatus.MinimumFreeBelow;
            }

            return RecordingDiskStatus.Available;
        }

        private DiskInfoDto ShowEditDialog()
        {
            Log.Info("ControlEvent - Edit network disk");

            var editViewModel = editDiskViewModelProvider();
            // The dialog receives the selected server and the normalised path, which it uses for
            // its disk query.
            editViewModel.ServerId = ((IServerSelectionControlViewModel)ServerSelectionViewModel).SelectedServerId;
            editViewModel.NetworkPath = NetworkPath;

            var editResult = viewService.ShowDialog<EditNetworkDiskDialog>(this, editViewModel);
            // Only an explicit true result counts; false or null returns null. On success the
            // credentials are copied back so AddNetworkDiskAsync can include them in the new disk.
            if (editResult == true)
            {
                UserName = editViewModel.UserName;
                Password = editViewModel.Password;
                return editViewModel.DiskInfo;
            }

            return null;
        }
    }
}

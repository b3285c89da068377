/*
 * Dialog view model that turns a typed network share path into a DriveInfoData for recording
 * storage. OnOkAsync normalises the path and queries the selected server for disk information
 * without credentials, under a progress display. If the disk is missing or not accessible,
 * ShowEditDialog opens a follow-up edit dialog whose view model retries with a user name and
 * password. Either path ends with DriveInfoData set and true returned; a cancelled or failed
 * lookup returns false and leaves DriveInfoData unchanged.
 */
using Client.Discovery;
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.Record.UI.Storage;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    internal class AddNetworkDiskViewModel : DialogViewModelBase, IAddNetworkDiskDialogViewModel
    {
        private readonly IProgressService progressService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IRecordingStorageSettingsFacade recordingStorageSettingsFacade;
        private readonly IViewService viewService;
        private readonly Func<EditNetworkDiskViewModel> editDiskViewModelProvider;
        public AddNetworkDiskViewModel(IProgressService progressService, IServerSelectionService serverSelectionService,
            IRecordingStorageSettingsFacade recordingStorageSettingsFacade, IViewService viewService)
        {
            this.progressService = progressService;
            this.serverSelectionService = serverSelectionService;
            this.recordingStorageSettingsFacade = recordingStorageSettingsFacade;
            this.viewService = viewService;
            // A factory rather than an instance: ShowEditDialog calls it each time to get the view
            // model for the edit dialog.
            editDiskViewModelProvider = ServiceLocator.Get<Func<EditNetworkDiskViewModel>>();

            // Starts the field with the UNC prefix so the user only types the server and share.
            NetworkPath = @"\\";

            RegisterValidators(() => NetworkPath, new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
        }

        public string NetworkPath
        {
            get { return Property(() => NetworkPath); }
            set { Property(() => NetworkPath, value); }
        }

        public DriveInfoData DriveInfoData { get; private set; }

        protected async override Task<bool> OnOkAsync()
        {
            // Normalises to a trailing separator, so a typed \\server\share becomes
            // \\server\share\ and that exact string is queried and stored in DriveInfoData.
            if (!NetworkPath.EndsWith("\\", StringComparison.Ordinal))
            {
                NetworkPath = NetworkPath + "\\";
            }

            // The lookup runs inside the progress service, which shows the title and message set
            // below and maps any Exception to the failed-disk-info message.
            var diskInfo = await progressService.ShowProgressAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.RecordingStorageSettings_Title;
                    model.Message = Resources.RecordingStorageSettings_GetDiskInfo;
                    model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetDiskInfo);
                    // The two nulls mean no user name or password, so this first attempt checks
                    // the share with no explicit credentials.
                    return await recordingStorageSettingsFacade.GetNetworkDiskInfoAsync((ServerIdDto) serverSelectionService.SelectedServerId, NetworkPath,
                        null, null, ct);
                });

            // A null result returns false without touching DriveInfoData.
            if (diskInfo == null)
            {
                return false;
            }

            // Both a missing disk and a disk without access send the user to the edit dialog,
            // where credentials can be supplied.
            if (!diskInfo.DiskExists)
            {
                return ShowEditDialog();
            }
            if (!diskInfo.HasDiskAccess)
            {
                return ShowEditDialog();
            }

            // Capacities arrive as strings and are parsed with the invariant culture; a
            // non-numeric value makes long.Parse throw here.
            this.DriveInfoData = new DriveInfoData(NetworkPath, NetworkPath, DriveType.Network, long.Parse(diskInfo.TotalCapacity, CultureInfo.InvariantCulture),
           long.Parse(diskInfo.FreeCapacity, CultureInfo.InvariantCulture), NetworkPath, true, true, false, false, false, null, null, true);

            return true;
        }

        private bool ShowEditDialog()
        {
            Log.Info("ControlEvent - Edit network disk");
            var viewModel = editDiskViewModelProvider();
            viewModel.ServerId = serverSelectionService.SelectedServerId;
            viewModel.NetworkPath = NetworkPath;

            var dialogResult = viewService.ShowDialog<EditNetworkDiskDialog>(this, viewModel);
            // Only an explicit true from the dialog continues; false or a null result both return
            // false.
            if (!dialogResult.GetValueOrDefault(false) || !dialogResult.HasValue)
            {
                return false;
            }

            // Same shape as the record built in OnOkAsync, but with capacities taken from the edit
            // view model's DiskInfo and its UserName and Password stored alongside the path.
            DriveInfoData = new DriveInfoData(NetworkPath, NetworkPath, DriveType.Network,
                long.Parse(viewModel.DiskInfo.TotalCapacity, CultureInfo.InvariantCulture),
                long.Parse(viewModel.DiskInfo.FreeCapacity, CultureInfo.InvariantCulture), NetworkPath, true, true, false, false, false,
            viewModel.UserName, viewModel.Password, true);

            return true;
        }
    }
}

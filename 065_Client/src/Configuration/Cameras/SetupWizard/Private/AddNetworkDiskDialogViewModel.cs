/*
 * Runs a dialog where the user enters a UNC path to a network share and turns it into a recording
 * drive. The path's syntax is checked by a registered validation rule. On OK, the view model asks
 * the currently selected server for that path's disk info and shows a progress dialog while it
 * waits. Only when the share exists and is accessible does it publish a DriveInfoData for the
 * caller to read. The services it uses are taken from the parameters object passed in.
 */
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Modules.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;
    using System.Threading;
    using System.Threading.Tasks;

    internal class AddNetworkDiskDialogViewModel : DialogViewModelBase, IAddNetworkDiskDialogViewModel
    {
        private readonly ITaskProgressService taskProgressService;

        private readonly IServerSelectionService serverSelectionService;

        private readonly IRecordingStorageSettingsRemoteCaller remoteCaller;

        private readonly IViewService viewService;

        public AddNetworkDiskDialogViewModel(INetworkDiskDialogParameters networkDiskDialogParameters)
        {
            this.taskProgressService = networkDiskDialogParameters.TaskProgressService;
            this.serverSelectionService = networkDiskDialogParameters.ServerSelectionService;
            this.remoteCaller = networkDiskDialogParameters.RemoteCaller;
            this.viewService = networkDiskDialogParameters.ViewService;

            // The field starts out as the UNC prefix, so the user only has to type the server and
            // share name after it.
            this.NetworkPath = @"\\";

            this.RegisterValidators(
                () => this.NetworkPath,
                new NetworkSharePathValidationRule(Properties.Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
        }

        public string NetworkPath
        {
            get
            {
                return this.Property(() => this.NetworkPath);
            }
            set
            {
                this.Property(() => this.NetworkPath, value);
            }
        }

        /// <summary>
        /// This stays null until OnOk succeeds, so the caller should read it only after an OK
        /// result.
        /// </summary>
        public DriveInfoData DriveInfoData { get; private set; }

        /// <summary>
        /// Returns false on every failure path and true only after DriveInfoData has been set.
        /// </summary>
        protected override bool OnOk()
        {
            Log.Info("ControlEvent - Ok clicked.");

            Task<WindowsClientApi.Video.Recording.DiskInfoData> diskInfoTask = null;
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            diskInfoTask = this.remoteCaller.GetDiskInfoAsync(this.NetworkPath, this.serverSelectionService.SelectedServerId, cancellationTokenSource.Token);
            var taskProgressOptions = new TaskProgressOptions(Properties.Resources.RecordingStorageSettings_Title, Properties.Resources.RecordingStorageSettings_GetDiskInfo, Properties.Resources.RecordingStorageSettings_Failed_GetDiskInfo, 3);
            // The checks below read the task's state and its Result as soon as ShowProgress
            // returns, using the same token source that is passed here.
            this.taskProgressService.ShowProgress(this, diskInfoTask, taskProgressOptions, new UncertainProgressFaker(), cancellationTokenSource);

            // If the user cancelled, or the call faulted or was cancelled, the method returns
            // false here without showing one of the warning boxes below.
            if (cancellationTokenSource.IsCancellationRequested || diskInfoTask.IsFaulted || diskInfoTask.IsCanceled)
            {
                return false;
            }

            // Existence is checked before access rights, and each failure shows its own warning.
            if (!diskInfoTask.Result.DiskExists)
            {
                this.viewService.ShowMessageBox(this, Properties.Resources.RecordingStorageSettings_Failed_DiskNotAccessible, Properties.Resources.RecordingStorageSettings_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return false;
            }

            if (!diskInfoTask.Result.HasDiskAccess)
            {
                this.viewService.ShowMessageBox(this, Properties.Resources.RecordingStorageSettings_Failed_DiskAccessPermissions, Properties.Resources.RecordingStorageSettings_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return false;
            }

            var diskInfo = diskInfoTask.Result;

            const string UncPathSeparator = @"\";
            // A trailing separator is added if missing, so "\\srv\share" becomes "\\srv\share\";
            // assigning it through the property also updates the bound value.
            if (!this.NetworkPath.EndsWith(UncPathSeparator, System.StringComparison.Ordinal))
            {
                this.NetworkPath = this.NetworkPath + UncPathSeparator;
            }

            // The normalized path fills all three path arguments, and both capacities come from
            // the server's reply.
            this.DriveInfoData = new DriveInfoData(this.NetworkPath, this.NetworkPath, System.IO.DriveType.Network, diskInfo.TotalCapacity, diskInfo.FreeCapacity, this.NetworkPath, true, true, false, false, false, true);

            return true;
        }
    }
}

/*
 * Backs the dialog that checks a share path and credentials before the share is added. On OK it
 * tests the connection under a progress dialog. It first drops the server's existing connection
 * for the path it was created with, then asks the server for disk information using the entered
 * path and credentials. The dialog confirms only when that information arrives and reports the
 * share as existing and accessible, and the result stays in DiskInfo for the caller.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Configuration.Cameras.Record.Process.Storage;
using Client.Properties;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    internal class NetworkDiskCredentialsViewModel : DialogViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IRecordingStorageService recordingStorageService;
        /// <summary>
        /// The path given at construction; CancelNasConnectionAsync cancels this one even after
        /// NetworkPath is edited.
        /// </summary>
        private readonly string originalNetworkPath;
        private readonly IViewService viewService;

        public NetworkDiskCredentialsViewModel(string originalNetworkPath, IViewService viewService, IRecordingStorageService recordingStorageService, IProgressService progressService)
        {
            this.originalNetworkPath = originalNetworkPath;
            this.viewService = viewService;
            this.recordingStorageService = recordingStorageService;
            this.progressService = progressService;
            // The share-path rule is registered with an always-true condition, unlike in the add
            // dialog, where it depends on the local-disk choice.
            RegisterValidators(() => NetworkPath, () => true, new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
        }

        public static string Title => Resources.CredentialsDialog_Title;
        /// <summary>
        /// Set by the caller before the dialog is shown; both the cancel and the disk query go to
        /// this server.
        /// </summary>
        public ServerId ServerId { get; set; }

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

        public DiskInfoDto DiskInfo { get; private set; }

        protected override async Task<bool> OnOkAsync()
        {
            return await TestConnectionToNetworkDiskAsync();
        }

        private async Task<bool> TestConnectionToNetworkDiskAsync()
        {
            // User name and password must be both blank or both filled: user admin with an empty
            // password returns false without a message.
            if (string.IsNullOrWhiteSpace(UserName) != string.IsNullOrWhiteSpace(Password))
            {
                return false;
            }

            try
            {
                DiskInfo = await progressService.ShowProgressAsync(this, async (model, ct) =>
                {
                    model.Title = Resources.RecordingStorageSettings_Title;
                    model.Message = Resources.RecordingStorageSettings_GetStorageInfo;
                    model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetStorageInfo);

                    await CancelNasConnectionAsync(ServerId);

                    var diskInfo = await recordingStorageService.GetNetworkDiskInfoAsync(
                        ServerId,
                        NetworkPath,
                        string.IsNullOrWhiteSpace(UserName) ? null : UserName,
                        string.IsNullOrWhiteSpace(Password) ? null : Password,
                        ct);
                    return diskInfo;
                });
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to verify NAS connection: {e}");
            }

            if (DiskInfo == null) return false;

            // Existence is checked before access, each with its own message, so a missing share is
            // not reported as a permission problem.
            if (!DiskInfo.DiskExists)
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_LocationNotAccessible, Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (!DiskInfo.HasDiskAccess)
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_AccessPermissions, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            return true;
        }

        private async Task CancelNasConnectionAsync(ServerId serverId)
        {
            Log.Debug("Cancel old connection before reconnecting with new credentials");
            await recordingStorageService.CancelNasConnectionAsync(serverId, originalNetworkPath, CancellationToken.None);
        }
    }
}

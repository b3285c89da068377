/*
 * Asks for the credentials of a network share and checks the share before the dialog can be
 * confirmed. The caller sets ServerId and NetworkPath before the dialog is shown. On OK, the
 * pairing of user name and password is checked first. Any existing connection to the path is then
 * cancelled and the disk info is fetched behind a progress dialog. The result is kept in DiskInfo,
 * which the caller reads after a true dialog result.
 */
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    internal class EditNetworkDiskViewModel : DialogViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IRecordingDiskFacade recordingDiskFacade;
        private readonly IViewService viewService;
        public EditNetworkDiskViewModel(IViewService viewService, IRecordingDiskFacade recordingDiskFacade, IProgressService progressService)
        {
            this.viewService = viewService;
            this.recordingDiskFacade = recordingDiskFacade;
            this.progressService = progressService;

            // The path validator is always active here, unlike in the add dialog.
            RegisterValidators(() => NetworkPath, () => true, new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
        }

        public static string Title => Resources.CredentialsDialog_Title;

        /// <summary>
        /// Both facade calls in OnOkAsync use this server; it must be set before OK is pressed.
        /// </summary>
        public Telvonex.ClientCommunication.Servers.ServerId ServerId { get; set; }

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
        /// <summary>
        /// Stays null until a query in OnOkAsync returns. It keeps the last result even when the
        /// checks below reject it.
        /// </summary>
        public DiskInfoDto DiskInfo { get; private set; }

        protected override async Task<bool> OnOkAsync()
        {
            // Check that both username and password is supplied or not
            if (string.IsNullOrWhiteSpace(UserName) != string.IsNullOrWhiteSpace(Password))
            {
                // For example, a user name with a blank password ends here with no message shown.
                return false;
            }

            DiskInfo = await progressService.ShowProgressAsync<DiskInfoDto>(this, async(model, ct) =>
            {
                model.Title = Resources.RecordingStorageSettings_Title;
                model.Message = Resources.RecordingStorageSettings_GetDiskInfo;
                model.AddErrorMessage<System.Exception>(Resources.RecordingStorageSettings_Failed_GetDiskInfo);

                // The existing connection to the path is cancelled first, then the path is queried
                // with the same token. A blank user name or password is sent as null, so a share
                // without credentials is queried anonymously.
                await recordingDiskFacade.CancelConnectionAsync(ServerId, NetworkPath, ct);
                return await recordingDiskFacade.GetNetworkDiskInfoAsync(ServerId, NetworkPath, string.IsNullOrWhiteSpace(UserName) ? null : UserName, string.IsNullOrWhiteSpace(Password) ? null : Password, ct);
            });

            // A null result ends confirmation with no further message here; the failure text was
            // registered on the progress model above.
            if (DiskInfo == null)
            {
                return false;
            }

            // Existence is checked before access, so a missing share shows the not-accessible
            // message even if the permissions would also fail.
            if (!DiskInfo.DiskExists)
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_DiskNotAccessible, Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            if (!DiskInfo.HasDiskAccess)
            {
                viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_Failed_DiskAccessPermissions, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            return true;
        }
    }
}

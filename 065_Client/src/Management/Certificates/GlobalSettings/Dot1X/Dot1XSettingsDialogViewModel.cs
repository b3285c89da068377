/*
 * Lets the user edit a server's 802.1X settings: the EAP version, how the EAP identity is chosen,
 * a custom identity, and the CA certificate. The constructor fills the properties from the
 * incoming settings object and checks any stored certificate bytes silently. The edit command
 * opens a file dialog again and again until the user cancels or picks a certificate that passes
 * the checks, which report each problem in a message box. OK packs the current values into a new
 * settings object and starts a remote job for the selected server. The required-field rules on the
 * identity and the certificate name keep a dialog without a usable CA from passing validation.
 */
using System.Threading.Tasks;

namespace Client.Management.Certificates.GlobalSettings.Dot1X
{
    using System;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.ValidationRules;
    using Client.Management.Certificates.Install;
    using Client.Management.Settings;
    using WindowsClientApi.DeviceHandling.Certificates;

    using global::CA.Core.IO;
    using System.IO;

    public class Dot1XSettingsDialogViewModel : DialogViewModelBase
    {
        private readonly IPreInstallService preInstallService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IServerInformationService serverInfoService;
        private readonly IViewService viewService;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> passProvider;

        public Dot1XSettingsDialogViewModel(
            IPreInstallService preInstallService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            IServerSelectionService serverSelectionService,
            IServerInformationService serverInfoService,
            IViewService viewService,
            IManagementUserSettings managementUserSettings,
            Func<CertificatePasswordDialogParameters, CertificatePasswordDialogViewModel> passProvider,
            Dot1XSettingsDto dot1XSettingsDto)
        {
            this.preInstallService = preInstallService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.serverSelectionService = serverSelectionService;
            this.serverInfoService = serverInfoService;
            this.viewService = viewService;
            this.managementUserSettings = managementUserSettings;
            this.passProvider = passProvider;

            ConfigureValidators();

            EditCertificateCommand = new RelayCommand(EditCertificate);

            // The stored version is an integer that is cast to the enum here and cast back in
            // OnOkAsync.
            SelectedEapVersion = (EapVersion)dot1XSettingsDto.EapolVersion;
            SelectedEapIdentityType = dot1XSettingsDto.EapIdentityType;
            CustomEapIdentity = dot1XSettingsDto.CustomEapIdentity;
            SelectedCertBytes = dot1XSettingsDto.CACertificate;

            // The check here shows no dialogs. If the stored certificate is missing or has an
            // issue, the display name stays unset, the CA rule registered in ConfigureValidators
            // fails, and the user has to choose a certificate.
            if (TryGetValidCertificate(false, SelectedCertBytes, out PreInstallCertificateViewModel installInfo))
            {
                SelectedCertDisplayName = installInfo.IssuedTo;
            }
        }

        public System.Windows.Input.ICommand EditCertificateCommand { get; }

        public string Title
        {
            get
            {
                // Unlike the other dialog's title, this one is worked out again on every read, so
                // it uses whichever server is selected at that moment.
                string serverName = serverInfoService.TryGetServerInformation(serverSelectionService.SelectedServerId).Name;

                return serverInfoService.HasMoreThanOneServer
                    ? Properties.ResourcesExtension.FormatUI(Properties.Resources.CertificateManagement_Dot1X_Settings_MultiServer_Title, serverName)
                    : Properties.Resources.CertificateManagement_Dot1X_Settings_Title;
            }
        }

        public EapVersion SelectedEapVersion
        {
            get => Get<EapVersion>();
            set => Set(value);
        }

        public EapIdentityTypeDto SelectedEapIdentityType
        {
            get => Get<EapIdentityTypeDto>();
            set => Set(value);
        }

        public string CustomEapIdentity
        {
            get => Get<string>();
            set => Set(value);
        }

        public string SelectedCertDisplayName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Holds the raw certificate that is sent on OK. It is set only together with the display
        /// name, either from the constructor's settings or through SetSelectedCertificate.
        /// </summary>
        private byte[] SelectedCertBytes { get; set; }

        protected override async Task<bool> OnOkAsync()
        {
            Dot1XSettingsDto newDot1XSettings =
                new Dot1XSettingsDto(
                    (int)SelectedEapVersion,
                    SelectedEapIdentityType,
                    CustomEapIdentity,
                    SelectedCertBytes);

            // When the service returns false, the user is told that every device already has these
            // settings. OK still returns true in both cases.
            if (!await certificateManagementRemoteService.StartSetDot1XSettingsJobAsync(
                             this,
                             serverSelectionService.SelectedServerId,
                             newDot1XSettings))
            {
                this.viewService.ShowMessageBox(
                    this,
                    Properties.Resources.CertificateManagement_AllDevicesAlreadyUpdated,
                    Properties.Resources.CertificateManagement_Dot1XMessageBoxTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }

            return true;
        }

        private void SetSelectedCertificate(PreInstallCertificateViewModel result)
        {
            // Bytes and display name are updated together so that the name shown always belongs to
            // the certificate that will be sent.
            SelectedCertBytes = result.CertificateRawData;
            SelectedCertDisplayName = result.IssuedTo;
        }

        private void EditCertificate()
        {
            OpenFileDialogSettings dialogSettings = new OpenFileDialogSettings
            {
                Title = Properties.Resources.CertificateInstall_SelectFileDialog_CA,
                DefaultExt = ".cer",
                Filter = $"{Properties.Resources.FileFilter_CertificateFiles}|*.cer;*.crt;",
                RestoreDirectory = true,
                MultipleSelect = false
            };

            PreInstallCertificateViewModel certificate;
            // Each pass reloads the start folder from the user settings and shows the file dialog.
            // A cancel leaves the current selection unchanged. A file that fails the check has
            // already produced an error message, and the loop asks again.
            do
            {
                dialogSettings.InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory;
                if (viewService.ShowOpenFileDialog(this, dialogSettings) != true)
                {
                    return;
                }

            }
            while (!TryGetValidCertificate(
                       true, File.ReadAllBytes(dialogSettings.FileName), out certificate));

            // The folder is stored only after a valid certificate has been chosen, so the next
            // time the dialog opens there.
            managementUserSettings.DefaultCertificateImportDirectory = PathUtilities.GetSafePath(dialogSettings.FileName);

            SetSelectedCertificate(certificate);
        }

        private bool TryGetValidCertificate(bool showDialogs, byte[] certificateBytes, out PreInstallCertificateViewModel certificate)
        {
            // With null or empty input the pre-install service is never called, and the result is
            // false without any message. This is what happens for a settings object that has no
            // certificate.
            if (certificateBytes == null || certificateBytes.Length == 0)
            {
                certificate = null;
                return false;
            }

            // The CA file is read with an empty password.
            PreInstallCertificateViewModel installInfo = preInstallService.GetPreInstallInfoCA(certificateBytes, "");

            // The interactive path judges the file by its PreInstallResult and shows an error for
            // every rejected file. The silent path used at construction looks only at HasIssue.
            if (showDialogs)
            {
                if (IsCertificateValid(installInfo))
                {
                    certificate = installInfo;
                    return true;
                }
            }
            else if (!installInfo.HasIssue)
            {
                certificate = installInfo;
                return true;
            }

            certificate = null;
            return false;
        }

        private bool IsCertificateValid(PreInstallCertificateViewModel cert)
        {
            // Only Ok is accepted. Each known failure gets its own message, and any other result
            // falls to a generic "invalid" message.
            switch (cert.PreInstallResult)
            {
                case CertificatePreInstallResult.Ok:
                    return true;
                case CertificatePreInstallResult.InvalidFileFormat:
                    ShowErrorDialog(Properties.Resources.CertificateManagement_CertificateFormatInvalid);
                    return false;
                case CertificatePreInstallResult.WrongPassword:
                    ShowErrorDialog(Properties.Resources.CertificateManagement_PrivateKeyInaccessibleDueToWrongPassword);
                    return false;
                case CertificatePreInstallResult.Expired:
                    ShowErrorDialog(Properties.Resources.CertificateManagement_CertificateHasExpired);
                    return false;
                default:
                    ShowErrorDialog(Properties.Resources.CertificateManagement_CertificateIsInvalid);
                    return false;
            }
        }

        private void ShowErrorDialog(string errorText)
        {
            this.viewService.ShowMessageBox(
                this,
                errorText,
                Properties.Resources.CertificateManagement_CertificateErrorDlgTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        private void ConfigureValidators()
        {
            // The middle lambda ties the custom identity rule to the SpecifyManually identity
            // type, so the text is only required in that mode.
            RegisterValidators(() => CustomEapIdentity,
                () => SelectedEapIdentityType == EapIdentityTypeDto.SpecifyManually,
                new NotEmptyOrNullStringValidationRule(Properties.Resources.CertificateManagement_EnterEAPIdentity));
            RegisterValidators(() => SelectedCertDisplayName, new NotEmptyOrNullStringValidationRule(
                Properties.Resources.CertificateManagement_SelectCA));
        }
    }
}

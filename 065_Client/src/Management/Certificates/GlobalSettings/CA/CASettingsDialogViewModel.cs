/*
 * Backs the CA settings dialog. It shows the server's current CA mode, certificate name and
 * passphrase-remembering choice, lets the user pick a PKCS#12 file, and on OK sends a rebuilt
 * settings object for the selected server. Certificate bytes and passphrase sit in private
 * properties not exposed to the view, while display name, mode and remember flag are observable
 * through Get and Set. Picking a file runs file dialog, passphrase prompt and pre-install check in
 * a loop until a certificate passes or the user cancels. Turning remembering on may prompt until
 * the stored certificate accepts a passphrase.
 */
namespace Client.Management.Certificates.GlobalSettings.CA
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;
    using Client.Common.UI;
    using Client.Common.UI.Dialogs;
    using Client.Common.UI.ValidationRules;
    using Install;
    using WindowsClientApi.DeviceHandling.Certificates;
    using Settings;
    using Properties;

    public class CASettingsDialogViewModel : DialogViewModelBase
    {
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IViewService viewService;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IPreInstallService preInstallService;
        private readonly Func<PasswordDialogViewModel> passProvider;
        /// <summary>
        /// The settings as loaded; later only RememberPassphrase is read, to skip the passphrase
        /// prompt when the server already remembers one.
        /// </summary>
        private readonly SecuritySettingsDto initialSettings;

        public CASettingsDialogViewModel(ICertificateManagementRemoteService certificateManagementRemoteService,
            IServerInformationService serverInformationService,
            IServerSelectionService serverSelectionService,
            IViewService viewService,
            IManagementUserSettings managementUserSettings,
            IPreInstallService preInstallService,
            Func<PasswordDialogViewModel> passProvider,
            SecuritySettingsDto settings)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.serverSelectionService = serverSelectionService;
            this.viewService = viewService;
            this.managementUserSettings = managementUserSettings;
            this.preInstallService = preInstallService;
            this.passProvider = passProvider;
            initialSettings = settings;

            ConfigureValidators();

            string serverName = serverInformationService.TryGetServerInformation(serverSelectionService.SelectedServerId).Name;
            // With more than one server the server name is formatted into the multi-server title;
            // with a single server the plain title is used.
            Title = serverInformationService.HasMoreThanOneServer ?
                    ResourcesExtension.FormatUI(Properties.Resources.SecuritySettings_MultiServer_Title, serverName) :
                    Properties.Resources.SecuritySettings_Title;

            // The editable properties start as copies of the loaded values, while initialSettings
            // keeps the dto itself.
            SelectedCertDisplayName = settings.CACertificateDisplayName;
            SelectedCACertificateMode = settings.CACertificateModeDto;
            SelectedCertBytes = settings.CACertificate;
            SelectedCertPassPhrase = settings.Passphrase;
            IsRememberPassPhrase = settings.RememberPassphrase;

            EditCertificateCommand = new RelayCommand( EditCertificate );
            // The remember command is enabled only while a certificate display name is set.
            IsRememberPassPhraseCommand = new RelayCommand( EditRememberPassPhrase, ()=> CanEditRememberPassPhrase() );
        }

        private void ConfigureValidators()
        {
            // The display name must be non-empty; the rule is paired with a predicate that is true
            // only in Mixed mode.
            RegisterValidators(() => SelectedCertDisplayName,
                () => SelectedCACertificateMode == CACertificateModeDto.Mixed,
                new NotEmptyOrNullStringValidationRule(Properties.Resources.CertificateManagement_SelectCA));
        }

        public ICommand EditCertificateCommand { get; }

        public ICommand IsRememberPassPhraseCommand { get; }

        public string Title { get; }

        public string SelectedCertDisplayName
        {
            get { return Get<string>(); }
            set { Set( value ); }
        }

        public CACertificateModeDto SelectedCACertificateMode
        {
            get { return Get<CACertificateModeDto>(); }
            set { Set( value ); }
        }

        public bool IsRememberPassPhrase
        {
            get { return Get<bool>(); }
            set { Set( value ); }
        }

        private byte[] SelectedCertBytes { get; set; }

        private string SelectedCertPassPhrase { get; set; }

        /// <summary>
        /// Builds the dto from a snapshot of the current values and returns the flag reported by
        /// the server for saving it.
        /// </summary>
        async protected override Task<bool> OnOkAsync()
        {
            CACertificateModeDto caCertificateMode = SelectedCACertificateMode;
            byte[] bytes = SelectedCertBytes;
            string displayName = SelectedCertDisplayName;
            // The passphrase is sent only when remembering is on; otherwise an empty string goes
            // out even if one was entered.
            string passPhrase = IsRememberPassPhrase ? SelectedCertPassPhrase : string.Empty;
            bool rememberPassPhrase = IsRememberPassPhrase;

            // In DevicesOnly mode no certificate data is kept. For example, a chosen certificate
            // with remembering on still sends null bytes, an empty name, an empty passphrase and
            // false.
            if (SelectedCACertificateMode == CACertificateModeDto.DevicesOnly)
            {
                bytes = null;
                displayName = string.Empty;
                passPhrase = string.Empty;
                rememberPassPhrase = false;
            }

            var settings = new SecuritySettingsDto(caCertificateMode,
                bytes,
                displayName,
                passPhrase,
                rememberPassPhrase);

            return await certificateManagementRemoteService.SetSecuritySettingsAsync( this, serverSelectionService.SelectedServerId, settings );
        }

        /// <summary>
        /// Reacts to the remember toggle. Nothing happens when it is off. When it is on, a
        /// passphrase that the stored certificate bytes accept is needed, and the user is asked
        /// only if none is known yet.
        /// </summary>
        private void EditRememberPassPhrase()
        {
            if (!IsRememberPassPhrase)
            {
                return;
            }

            // No prompt when the server already remembered a passphrase or one was captured while
            // picking the file.
            if ( initialSettings.RememberPassphrase || !string.IsNullOrEmpty( SelectedCertPassPhrase ) )
            {
                return;
            }

            string passPhrase;
            if (TryGetCorrectPassPhrase( out passPhrase ) )
            {
                SelectedCertPassPhrase = passPhrase;
                return;
            }

            // Cancelling the prompt reverts the flag, so outside the cases above remembering is
            // not left on without a passphrase.
            IsRememberPassPhrase = false;
        }

        private bool CanEditRememberPassPhrase()
        {
            return !string.IsNullOrEmpty( SelectedCertDisplayName );
        }

        /// <summary>
        /// Adopts a checked certificate: the file is read again from its path, IssuedTo becomes the
        /// display name, the passphrase used for the check is kept, and remembering is switched on.
        /// </summary>
        private void SetSelectedCertificate(PreInstallCertificateViewModel result)
        {
            SelectedCertBytes = File.ReadAllBytes(result.FilePath);
            SelectedCertDisplayName = result.IssuedTo;
            SelectedCertPassPhrase = result.Password;
            IsRememberPassPhrase = true;
        }

        /// <summary>
        /// Reopens the PKCS#12 file dialog as long as a chosen file fails the check; a cancelled
        /// dialog or an accepted certificate ends the loop.
        /// </summary>
        private void EditCertificate()
        {
            var settings = new OpenFileDialogSettings
            {
                Title = Resources.CertificateInstall_SelectFileDialog_CS,
                DefaultExt = ".pfx",
                Filter = Resources.FileFilter_PKCS12CertificateFiles + "|*.pfx;*.p12",
                RestoreDirectory = true,
                MultipleSelect = false
            };

            bool finished = false;
            while (!finished)
            {
                // Set on every pass, so a retry starts in the folder of the file just rejected.
                settings.InitialDirectory = managementUserSettings.DefaultCertificateImportDirectory;
                bool? result = viewService.ShowOpenFileDialog(this, settings);
                if (result == true)
                {
                    managementUserSettings.DefaultCertificateImportDirectory = global::CA.Core.IO.PathUtilities.GetSafePath(settings.FileName);
                    PreInstallCertificateViewModel certificate;
                    if (!TryParseCertificate(settings.FileName, out certificate))
                    {
                        // A rejected file, or a passphrase prompt cancelled along the way, reopens
                        // the file dialog instead of closing it.
                        continue;
                    }

                    SetSelectedCertificate(certificate);
                }
                finished = true;
            }
        }

        /// <summary>
        /// Always asks for a passphrase first. The prompt's return value is ignored, so a cancel
        /// passes a null passphrase to the check.
        /// </summary>
        private bool TryParseCertificate(string filePath, out PreInstallCertificateViewModel certificateViewModel)
        {
            string passPhrase;
            TryGetPassPhrase( out passPhrase );
            var certInfo = preInstallService.GetPreInstallInfoCA(filePath, passPhrase);
            certificateViewModel = AnalyseCertificate( certInfo );

            return certificateViewModel != null;
        }

        /// <summary>
        /// Maps the check result: Ok returns the certificate; InvalidFileFormat, Expired and any
        /// other value show an error and return null; WrongPassword prompts again.
        /// </summary>
        private PreInstallCertificateViewModel AnalyseCertificate(PreInstallCertificateViewModel cert)
        {
            switch ( cert.PreInstallResult )
            {
                case CertificatePreInstallResult.Ok:
                    return cert;
                case CertificatePreInstallResult.InvalidFileFormat:
                    ShowErrorDialog(Resources.CertificateManagement_CertificateFormatInvalid ); 
                    return null;
                case CertificatePreInstallResult.WrongPassword:
                    return RetrieveCertificateWithPassword(cert);
                case CertificatePreInstallResult.Expired:
                    ShowErrorDialog( Resources.CertificateManagement_CertificateHasExpired);
                    return null;
                default:
                    ShowErrorDialog( Resources.CertificateManagement_CertificateIsInvalid );
                    return null;
            }
        }

        /// <summary>
        /// Prompts again and re-analyses with the new passphrase. This method and
        /// AnalyseCertificate call each other until the result is not WrongPassword or the prompt
        /// is cancelled, and a cancel returns null without a message.
        /// </summary>
        private PreInstallCertificateViewModel RetrieveCertificateWithPassword(PreInstallCertificateViewModel cert)
        {
            string passPhrase;
            if (!TryGetPassPhrase(out passPhrase))
            {
                return null;
            }

            var certInfo = preInstallService.GetPreInstallInfoCA( cert.FilePath, passPhrase );
            return AnalyseCertificate( certInfo );
        }

        private void ShowErrorDialog( string errorText )
        {
            viewService.ShowMessageBox(this, errorText,
                Resources.CertificateManagement_CertificateErrorDlgTitle,
                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Repeats the prompt until the stored certificate bytes give any result other than
        /// WrongPassword. Such a result counts as correct even if it is Expired or invalid.
        /// Cancelling returns false with a null passphrase.
        /// </summary>
        private bool TryGetCorrectPassPhrase(out string passPhrase)
        {
            string tempPassPhrase;
            while (TryGetPassPhrase(out tempPassPhrase))
            {
                var cert = preInstallService.GetPreInstallInfoCA(SelectedCertBytes, tempPassPhrase);
                if ( cert.PreInstallResult != CertificatePreInstallResult.WrongPassword )
                {
                    passPhrase = tempPassPhrase;
                    return true;
                }
            }

            passPhrase = null;
            return false;
        }

        /// <summary>
        /// Shows a new password dialog each call; only a true dialog result returns its Password,
        /// while false or null give a null passphrase and false.
        /// </summary>
        private bool TryGetPassPhrase(out string passPhrase)
        {
            var vm = passProvider();
            vm.Title = Resources.CertificateManagement_GetPassPhrase_Title;
            vm.Message = Resources.CertificateManagement_GetPassPhrase_Message;
            bool? result = viewService.ShowDialog<PasswordDialog>( this, vm );
            if (result == true)
            {
                passPhrase = vm.Password;
                return true;
            }

            passPhrase = null;
            return false;
        }
    }
}

/*
 * Base for certificate commands that may need the certificate authority passphrase before they
 * act. It fetches the CA settings from the first connected server. When a CA certificate exists
 * and its passphrase is not remembered, it keeps prompting until the pre-install check accepts the
 * passphrase, reports the certificate as expired, or the user cancels. The outcome is returned as
 * a success flag and passphrase for derived commands to use.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Management.Certificates.Install;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;

namespace Client.Management.Certificates.Commands
{
    internal abstract class PassphraseCertificateCommandBase : CertificateCommandBase
    {
        /// <summary>
        /// Invoked once per prompt to obtain the dialog view model that is shown.
        /// </summary>
        private readonly Func<PasswordDialogViewModel> passProvider;
        private readonly IServerInformationService serverInformationService;
        private readonly IPreInstallService preInstallService;

        protected PassphraseCertificateCommandBase(
            IViewService viewService,
            Application.Settings.IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDevelopmentFeatures developmentFeatures,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<PasswordDialogViewModel> passProvider,
            IServerInformationService serverInformationService,
            IPreInstallService preInstallService) : base(viewService, generalUserSettings, deviceSelectionParameters, developmentFeatures, filterService, invalidDeviceService, certificateManagementRemoteService)
        {
            this.passProvider = passProvider;
            this.serverInformationService = serverInformationService;
            this.preInstallService = preInstallService;
        }

        /// <summary>
        /// Yields (true, null) when no prompt is needed and (true, passphrase) once a passphrase
        /// passes the check. It yields (false, "") after a cancel or an expired certificate.
        /// </summary>
        protected async Task<Tuple<bool, string>> TryGetPassphraseIfNeededAsync()
        {
            // First throws if no server is in the Connected state. If several are connected, the
            // first one the enumeration yields is used.
            var connectedId = serverInformationService.GetAllConnectionStates().First(state => state.Value == ServerConnectionState.Connected).Key;

            var caSettings = await CertificateManagementRemoteService.GetCASettingsAsync(Owner, connectedId);
            string passphrase = null;

            // A null settings result or a missing CA certificate skips the prompt entirely.
            if (caSettings?.CACertificate != null &&
                 !caSettings.ShouldRememberPassphrase)
            {
                var success = TryGetPassphrase(out passphrase, true);
                // Each pass checks the last entered passphrase. Any result other than Valid or
                // Expired leads to another prompt, this time with the retry message.
                while (success)
                {
                    var preInstallInformation = preInstallService.GetPreInstallInfoCA(caSettings.CACertificate, passphrase);
                    if (preInstallInformation.PreInstallResult == CertificatePreInstallResult.Valid)
                    {
                        break;
                    }

                    if (preInstallInformation.PreInstallResult == CertificatePreInstallResult.Expired)
                    {
                        ViewService.ShowMessageBoxWithTelemetry(Owner, Resources.CertificateManagement_CertificateExpired, Resources.CertificateManagement_CertificateErrorDlgTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, UserInteractionTelemetryResources.CertificateExpired);
                        return new Tuple<bool, string>(false, "");
                    }
                    success = TryGetPassphrase(out passphrase, false);
                }

                // Only a cancelled prompt reaches here, because the loop's other exits either
                // break on Valid or return on Expired.
                if (!success)
                {
                    return new Tuple<bool, string>(false, "");
                }
            }
            return new Tuple<bool, string>(true, passphrase);
        }

        /// <summary>
        /// Shows the passphrase dialog modally. It succeeds only when the dialog result is exactly
        /// true; otherwise the out value is an empty string.
        /// </summary>
        private bool TryGetPassphrase(out string passphrase, bool isFirstTry)
        {
            var vm = passProvider();
            vm.Title = Resources.CertificateManagement_GetCertificateAuthorityPassphrase_Title;
            vm.Message = isFirstTry ? Resources.CertificateManagement_GetCertificateAuthorityPassphrase_Message : Resources.CertificateManagement_GetCertificateAuthorityPassphrase_NewTry_Message;

            var success = ViewService.ShowDialog<PasswordDialog>(Owner, vm) == true;
            if (success)
            {
                passphrase = vm.Password;
                return true;
            }

            passphrase = "";
            return false;
        }
    }
}

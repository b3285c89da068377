/*
 * Decides whether a certificate authority passphrase has to be asked for on one server, and asks
 * for it if so. The remote service is queried in a fixed order: first whether the CA certificate
 * exists, then whether a passphrase is already stored, and only then is the certificate
 * downloaded. The password dialog is shown next. Each entered passphrase is checked against that
 * certificate by the pre-install service. The dialog repeats until the passphrase validates, the
 * certificate proves expired, or the user cancels. The caller's dialog view model is reconfigured
 * and reused for every prompt.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Management.Certificates;
using Client.Management.Certificates.Install;
using System.Windows;
using static Client.Properties.Resources;

namespace Client.Common.Certificates.Private
{
    internal class CertificateAuthorityPassphraseHelper : ICertificateAuthorityPassphraseHelper
    {
        private const string CertificatesHelpTopic = "certificates";
        private readonly IPreInstallService preInstallService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IViewService viewService;

        internal CertificateAuthorityPassphraseHelper(IPreInstallService preInstallService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            IViewService viewService)
        {
            this.preInstallService = preInstallService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.viewService = viewService;
        }

        /// <summary>
        /// A missing CA returns an empty passphrase, while an existing passphrase or a failed
        /// (null) certificate download returns a null one. A null download is reported as Canceled,
        /// not as an error.
        /// </summary>
        public async Task<TryGetPassphraseResult> TryGetPassphraseIfNeededAsync(ServerId serverId,
            PasswordDialogViewModel viewModel, IViewModelBase owner)
        {
            var hasCertificate = await certificateManagementRemoteService.GetCertificateExistsOnServerAsync(owner, serverId);
            if (!hasCertificate)
            {
                return new TryGetPassphraseResult(TryGetPassphraseResultType.CertificateAuthorityMissing, string.Empty);
            }

            var hasPassphrase = await certificateManagementRemoteService.GetPassphraseExistsOnServerAsync(owner, serverId);
            if (hasPassphrase)
            {
                return new TryGetPassphraseResult(TryGetPassphraseResultType.AlreadyExists, null);
            }

            var caCert = await certificateManagementRemoteService.GetCACertificateAsync(owner, serverId);

            if (caCert is null)
            {
                return new TryGetPassphraseResult(TryGetPassphraseResultType.Canceled, null);
            }

            return TryGetPassphraseFromUserAndCheckExpiration(caCert, viewModel, owner);
        }

        private void ShowCertificateAuthorityExpiredMessage(IViewModelBase owner)
        {
            viewService.ShowMessageBoxWithTelemetry(owner, CertificateManagement_CertificateExpired, CertificateManagement_CertificateErrorDlgTitle,
                MessageBoxButton.OK, MessageBoxImage.Error,
                UserInteractionTelemetryResources.CertificateExpired);
        }

        /// <summary>
        /// The first prompt has no message and later prompts show the retry text. A Valid check
        /// breaks out and returns the user's last result with its passphrase. Expired shows an
        /// error and ends with CertificateAuthorityExpired. Any other pre-install result prompts
        /// again. A cancel ends the loop as Canceled.
        /// </summary>
        private TryGetPassphraseResult TryGetPassphraseFromUserAndCheckExpiration(byte[] caCertificate,
            PasswordDialogViewModel viewModel, IViewModelBase owner)
        {
            var passPhraseResult = TryGetPassphraseFromUser(true, viewModel, owner);
            // An empty passphrase is also validated against the certificate, because
            // UserAddedEmptyPassphrase keeps the loop going like a non-empty one.
            while (passPhraseResult.ResultType == TryGetPassphraseResultType.UserAddedPassphrase ||
                passPhraseResult.ResultType == TryGetPassphraseResultType.UserAddedEmptyPassphrase)
            {
                var preInstallCertificateViewModel = preInstallService.GetPreInstallInfoCA(caCertificate,
                    passPhraseResult.Passphrase);
                if (preInstallCertificateViewModel.PreInstallResult == CertificatePreInstallResult.Valid)
                {
                    break;
                }

                if (preInstallCertificateViewModel.PreInstallResult == CertificatePreInstallResult.Expired)
                {
                    ShowCertificateAuthorityExpiredMessage(owner);
                    return new TryGetPassphraseResult(TryGetPassphraseResultType.CertificateAuthorityExpired, string.Empty);
                }

                passPhraseResult = TryGetPassphraseFromUser(false, viewModel, owner);
            }

            return passPhraseResult;
        }

        /// <summary>
        /// The dialog texts and help topic are set on every call, so the reused view model never
        /// keeps a message from an earlier prompt.
        /// </summary>
        private TryGetPassphraseResult TryGetPassphraseFromUser(bool isFirstTry, PasswordDialogViewModel viewModel,
            IViewModelBase owner)
        {
            viewModel.Title = CertificateManagement_GetCertificateAuthorityPassphrase_Title;
            viewModel.StorePassphraseWarningText = CertificateManagement_SavePassphraseWarningText;
            viewModel.ShowStorePassphraseWarning = true;
            viewModel.HelpTopic = CertificatesHelpTopic;
            viewModel.Message = isFirstTry ? string.Empty : CertificateManagement_GetCertificateAuthorityPassphrase_NewTry_Message;

            var dialogResult = viewService.ShowDialog<PasswordDialog>(owner, viewModel);
            // Only a dialog result of true counts as input; false or null (window closed) gives
            // Canceled. A null and an empty password both map to UserAddedEmptyPassphrase.
            return dialogResult is true ? new TryGetPassphraseResult(
                    string.IsNullOrEmpty(viewModel.Password) ? TryGetPassphraseResultType.UserAddedEmptyPassphrase : TryGetPassphraseResultType.UserAddedPassphrase,
                    viewModel.Password)
                : new TryGetPassphraseResult(TryGetPassphraseResultType.Canceled, null);
        }
    }
}

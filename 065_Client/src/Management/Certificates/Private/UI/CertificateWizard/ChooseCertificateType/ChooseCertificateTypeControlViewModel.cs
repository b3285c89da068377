/*
 * Runs the wizard page where the user chooses where the certificate comes from: a generated CA, a
 * CA already stored on the servers, or an external file. Forward entry inspects the CA settings in
 * the wizard state to enable or disable the stored-CA option and set the warnings. When no server
 * has a CA, it also defaults the choice to GeneratedCA. Before moving on, OnNavigatingToNextAsync
 * collects a passphrase into wizardState.CAPassword. For GeneratedCA this is a new passphrase; for
 * CAInAdm it is one checked against each stored CA through the pre-install service.
 * AppendToWizardData then records the chosen type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.Certificates.GlobalSettings;
using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;
using Client.Common.UI.Dialogs;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateType
{
    internal class ChooseCertificateTypeControlViewModel : WizardPageViewModelBase<WizardState>, IChooseCertificateTypeControlViewModel
    {
        private readonly IViewService viewService;
        private readonly IPreInstallService preInstallService;
        private readonly ICertificateViewHelper certificateViewHelper;
        /// <summary>
        /// Called for each passphrase prompt, so every dialog attempt gets its own view model.
        /// </summary>
        private readonly Func<PasswordDialogViewModel> passProvider;

        // ReSharper disable once MemberCanBePrivate.Global enforced by compositions
        public ChooseCertificateTypeControlViewModel(IViewService viewService,
            IPreInstallService preInstallService,
            ICertificateViewHelper certificateViewHelper,
            Func<PasswordDialogViewModel> passProvider)
        {
            this.viewService = viewService;
            this.preInstallService = preInstallService;
            this.certificateViewHelper = certificateViewHelper;
            this.passProvider = passProvider;
        }

        public override string Title => Resources.CertificateWizard_ChooseCertificateType_Title;
        /// <summary>
        /// Next is always enabled. The real gate is OnNavigatingToNextAsync, which can keep the
        /// wizard on this page by returning false.
        /// </summary>
        public override bool CanNavigateToNext => true;

        public CertificateWizardType CertificateWizardType
        {
            get => Get<CertificateWizardType>();
            set
            {
                Set(value);
                // Notifying every property also publishes the auto-property warnings and texts,
                // which do not notify on their own.
                NotifyAllPropertiesChanged();
            }
        }

        public Visibility NoCAWarningVisibility
        {
            get;
            set;
        }

        public Visibility OverwriteCAWarningVisibility
        {
            get;
            set;
        }

        public string NoCAInAdmText
        {
            get;
            set;
        }

        public bool CAInAdmEnabled
        {
            get;
            set;
        }

        public string ExternalCertificateText
        {
            get;
            set;
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState, nameof(wizardState));

            // Disable operations skip the page. The skip is recomputed in both directions, but UI
            // state is set only on forward entry, so going back keeps the user's choice.
            IsSkipped = ShouldSkipChooseCertificateTypePage(wizardState);

            if (direction == WizardDirection.Forward)
            {
                SetInitialUIState(wizardState);
            }

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.CertificateWizardType = CertificateWizardType;
        }

        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            if (CertificateWizardType == CertificateWizardType.GeneratedCA)
            {
                var passPhrase = certificateViewHelper.AskUserForNewPassPhrase();
                // A null result keeps the wizard on this page and leaves CAPassword unchanged.
                if (passPhrase == null)
                {
                    return TaskEx.FromResult(false);
                }

                wizardState.CAPassword = passPhrase;
            }

            if (CertificateWizardType == CertificateWizardType.CAInAdm)
            {
                // When every stored CA remembers its passphrase, the helper returns true with an
                // empty string, and CAPassword is left as it was.
                var isSuccess = TryGetPassPhraseIfNeeded(out var passPhrase, wizardState.CASettings);
                if (isSuccess == false)
                {
                    return TaskEx.FromResult(false);
                }

                if (string.IsNullOrEmpty(passPhrase) == false)
                {
                    wizardState.CAPassword = passPhrase;
                }
            }

            // ExternalCertificate needs no passphrase here.
            return TaskEx.FromResult(true);
        }

        private void SetInitialUIState(WizardState wizardState)
        {
            bool caOnServer = CheckCAOnServers(wizardState);

            // With a CA present, the current selection is kept and the overwrite warning is shown
            // instead of the missing-CA warning.
            if (caOnServer)
            {
                NoCAWarningVisibility = Visibility.Hidden;
                OverwriteCAWarningVisibility = Visibility.Visible;
                CAInAdmEnabled = true;
            }
            else
            {
                NoCAWarningVisibility = Visibility.Visible;
                OverwriteCAWarningVisibility = Visibility.Hidden;
                NoCAInAdmText = GetCAOnServerWarningText(wizardState);
                CAInAdmEnabled = false;

                // The stored-CA option is disabled here, so the selection is forced to
                // GeneratedCA. The setter's notification also publishes the warning values
                // assigned just above.
                CertificateWizardType = CertificateWizardType.GeneratedCA;
            }
            SetExternalCertificateText(wizardState);
        }

        private static bool CheckCAOnServers(WizardState wizardState)
        {
            var caSettingsList = wizardState.CASettings.Where(wizardStateCASetting => wizardStateCASetting.CACertificate != null).Select(wizardStateCASetting => wizardStateCASetting.ServerId).ToList();
            return caSettingsList.Any();
        }

        private static string GetCAOnServerWarningText(WizardState wizardState)
        {
            // Uses the same filter as CheckCAOnServers and returns the warning text only when no
            // setting has a CA certificate.
            var caSettingsList = wizardState.CASettings.Where(wizardStateCASetting => wizardStateCASetting.CACertificate != null).Select(wizardStateCASetting => wizardStateCASetting.ServerId).ToList();
            if (caSettingsList.Any())
            {
                return string.Empty;
            }

            return "No CA has been set on any server";
        }

        /// <summary>
        /// Walks the CA settings and skips those that remember their passphrase. The first one that
        /// does not remember triggers a prompt with retries; every later such setting must accept
        /// the same passphrase, or an error box is shown and the method returns false. For example,
        /// with settings A (remembers), B and C, the user is prompted for B and that passphrase is
        /// then checked against C. An empty list returns true with an empty passphrase.
        /// </summary>
        private bool TryGetPassPhraseIfNeeded(out string passPhrase, IReadOnlyList<CASettingsGetDto> caSettingsDto)
        {
            passPhrase = string.Empty;
            foreach (var caSetting in caSettingsDto)
            {
                if (caSetting.ShouldRememberPassphrase == false)
                {
                    // The check is on the passphrase value, so an accepted but empty passphrase
                    // makes the next non-remembering setting prompt again rather than be compared.
                    if (string.IsNullOrEmpty(passPhrase))
                    {
                        if (TryGetPassPhraseWithRetry(out passPhrase, caSetting) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        bool isSuccess = CheckPassPhrase(passPhrase, caSetting);
                        if (isSuccess == false)
                        {
                            viewService.ShowMessageBox(this, Resources.CertificateManagement_CertificateDifferentPassPhrases, Resources.CertificateManagement_CertificateErrorDlgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool CheckPassPhrase(string passPhrase, CASettingsGetDto caSettingsDto)
        {
            var result = preInstallService.GetPreInstallInfoCA(caSettingsDto.CACertificate, passPhrase);
            // Any result other than Ok, Expired included, is treated as a passphrase mismatch.
            return result.PreInstallResult == CertificatePreInstallResult.Ok;
        }

        private bool TryGetPassPhraseWithRetry(out string passPhrase, CASettingsGetDto caSettingsDto)
        {
            // The first prompt uses the first-try message and later prompts use the retry message.
            // The loop ends when a dialog is not confirmed.
            for (bool isFirstTry = TryGetPassPhrase(out passPhrase, true) ; isFirstTry; isFirstTry = this.TryGetPassPhrase(out passPhrase, false))
            {
                var result = preInstallService.GetPreInstallInfoCA(caSettingsDto.CACertificate, passPhrase);

                // Ok accepts the passphrase and Expired stops with an error and no retry. Any
                // other result prompts again.
                if (result.PreInstallResult == CertificatePreInstallResult.Ok)
                {
                    return true;
                }

                if (result.PreInstallResult == CertificatePreInstallResult.Expired)
                {
                    viewService.ShowMessageBox(this, Resources.CertificateManagement_CertificateExpired, Resources.CertificateManagement_CertificateErrorDlgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }
            // Reached only when a prompt is dismissed without confirmation.
            return false;
        }

        private bool TryGetPassPhrase(out string passPhrase, bool isFirstTry)
        {
            var vm = passProvider();
            vm.Title = Resources.CertificateManagement_GetCertificateAuthorityPassphrase_Title;
            vm.Message = isFirstTry ? Resources.CertificateManagement_GetCertificateAuthorityPassphrase_Message : Resources.CertificateManagement_GetCertificateAuthorityPassphrase_NewTry_Message;

            // ShowDialog returns a nullable bool, and only true counts as confirmation. False or
            // null yield an empty passphrase and a false result.
            var response = this.viewService.ShowDialog<PasswordDialog>(this, vm);

            if (response == true)
            {
                passPhrase = vm.Password;
                return true;
            }
            else
            {
                passPhrase = string.Empty;
                return false;
            }
        }

        private static bool ShouldSkipChooseCertificateTypePage(WizardState wizardState)
        {
            // Only the three disable operations skip this page.
            return wizardState.CertificateOperationType == CertificateOperationType.DisableHttps
                   || wizardState.CertificateOperationType == CertificateOperationType.DisableDot1X
                   || wizardState.CertificateOperationType == CertificateOperationType.DisableCombined;
        }

        /// <summary>
        /// The three checks match distinct values. For any other operation, ExternalCertificateText
        /// keeps its previous value.
        /// </summary>
        private void SetExternalCertificateText(WizardState wizardState)
        {
            if (wizardState.CertificateOperationType == CertificateOperationType.EnableHttps)
            {
                ExternalCertificateText = Resources.UploadServerCertText;
            }

            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X)
            {
                ExternalCertificateText = Resources.UploadClientCertText;
            }

            if (wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                ExternalCertificateText = Resources.UploadCombinedCert;
            }
        }
    }   
}

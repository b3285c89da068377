/*
 * Drives the wizard page where the user picks certificate files from disk. On every entry,
 * ApplyWizardDataToPageAsync decides whether the page is skipped. Only on forward entry does it
 * also copy the wizard type, operation and valid devices into fields and reset the page texts and
 * message. The browse command reads those fields to choose between a CA import and a server,
 * client or combined load, keeping the result in loadedCertificates and a summary in
 * CertificateFileMessage. Next is enabled once that message is non-empty, and AppendToWizardData
 * copies loadedCertificates back into the wizard state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.Certificates.GlobalSettings;
using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;
using System.Text.RegularExpressions;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.BrowseForCertificate
{
    internal class BrowseForCertificateControlViewModel : WizardPageViewModelBase<WizardState>, IBrowseForCertificateControlViewModel
    {
        private readonly IViewService viewService;
        private readonly IInstallCertificateService installCertificateService;
        private readonly ICertificateViewHelper certificateViewHelper;
        /// <summary>
        /// These three fields are only refreshed on forward entry, and OpenFileBrowser depends on
        /// them being set first.
        /// </summary>
        private CertificateWizardType selectedCertificateType;
        private CertificateOperationType selectedCertificateOperation;
        private IList<DeviceViewModel> selectedDevices;

        /// <summary>
        /// Holds the result of the last browse that produced output. It stays null until then, and
        /// forward entry does not reset it.
        /// </summary>
        private IReadOnlyList<PreInstallCertificateViewModel> loadedCertificates;

        // ReSharper disable once MemberCanBePrivate.Global enforced by compositions
        public BrowseForCertificateControlViewModel(IViewService viewService, IInstallCertificateService installCertificateService, ICertificateViewHelper certificateViewHelper)
        {
            this.viewService = viewService;
            this.installCertificateService = installCertificateService;
            this.certificateViewHelper = certificateViewHelper;
            this.OpenFileBrowserCommand = new RelayCommand(this.OpenFileBrowser);
        }

        public override string Title => PageTitle;
        public override bool CanNavigateToPrevious => true;
        /// <summary>
        /// Next depends only on the message. Forward entry empties it, and a browse that loads
        /// certificates fills it, for example "2 certificate(s) loaded".
        /// </summary>
        public override bool CanNavigateToNext => !string.IsNullOrEmpty(CertificateFileMessage);
        public ICommand OpenFileBrowserCommand { get; }

        public string CertificateTypeText
        {
            get;
            set;
        }

        public string PageTitle { get; set; }

        public string AdditionalInformation { get; set; }

        public string CertificateFileMessage
        {
            get => Get<string>();
            set => Set(value);
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState, nameof(wizardState));

            // Skipping is recomputed in both directions, while the fields and texts below change
            // only on forward navigation, so going back keeps the earlier selection and message.
            IsSkipped = ShouldSkipBrowsePage(wizardState);

            if (direction == WizardDirection.Forward)
            {
                this.selectedCertificateType = wizardState.CertificateWizardType;
                selectedCertificateOperation = wizardState.CertificateOperationType;
                selectedDevices = wizardState.ValidDevices;

                // Every type other than ExternalCA takes the else branch, including types that
                // skip the page.
                if (wizardState.CertificateWizardType == CertificateWizardType.ExternalCA)
                {
                    PageTitle = Resources.CertificateWizard_Browse_CA_Title;
                    CertificateTypeText = Resources.CertificateWizard_Browse_CA_Text;
                    AdditionalInformation = Resources.CertificateWizard_Browse_CA_Additional_Text;
                    CertificateFileMessage = string.Empty;
                }
                else
                {
                    PageTitle = Resources.CertificateWizard_Browse_NonCA_Title;
                    SetCertificateTypeText(wizardState);
                    // Regex.Unescape turns escape sequences stored in the resource text, such as
                    // \n, into real characters.
                    AdditionalInformation = Regex.Unescape(Resources.CertificateWizard_Browse_NonCA_Additional_Text);
                    CertificateFileMessage = string.Empty;
                }
            }

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState, nameof(wizardState));

            // Copies whatever the last browse stored; this is null if no browse has produced
            // certificates yet.
            wizardState.LoadedCertificates = loadedCertificates;
        }

        /// <summary>
        /// Leaving the page is never vetoed here; gating happens only through CanNavigateToNext.
        /// </summary>
        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            return TaskEx.FromResult(true);
        }

        /// <summary>
        /// The two type checks are independent, so any wizard type other than ExternalCA or
        /// ExternalCertificate makes the command do nothing. For ExternalCA, a null certificate or
        /// one with an issue leaves the previous list and message unchanged.
        /// </summary>
        private void OpenFileBrowser(object parameter)
        {
            if (selectedCertificateType == CertificateWizardType.ExternalCA)
            {
                PreInstallCertificateViewModel certificate = certificateViewHelper.TryImportCACertificate(true);
                if (certificate != null && certificate.HasIssue == false)
                {
                    loadedCertificates = new List<PreInstallCertificateViewModel>{certificate};
                    CertificateFileMessage = "CA certificate selected.";
                }
            }

            // The operation picks the certificate type: EnableHttps gives ServerCertificate,
            // EnableDot1X gives ClientCertificate and EnableCombined gives Combined. Disable
            // operations load nothing.
            if (selectedCertificateType == CertificateWizardType.ExternalCertificate)
            {
                if (selectedCertificateOperation == CertificateOperationType.EnableHttps)
                {
                    LoadClientServerCertificates(CertificateTypeDto.ServerCertificate);
                }

                if (selectedCertificateOperation == CertificateOperationType.EnableDot1X)
                {
                    LoadClientServerCertificates(CertificateTypeDto.ClientCertificate);
                }
                if (selectedCertificateOperation == CertificateOperationType.EnableCombined)
                {
                    LoadClientServerCertificates(CertificateTypeDto.Combined);
                }
            }
        }

        private void LoadClientServerCertificates(CertificateTypeDto certificateType)
        {
            var filePaths = this.installCertificateService.GetFilePaths(this.viewService, this, certificateType);
            // An empty path list leaves the previous certificates and message untouched.
            if (filePaths.Any())
            {
                // The view model itself is passed as the dialog owner, along with a copied list of
                // the selected devices. selectedDevices must already have been set by a forward
                // ApplyWizardDataToPageAsync.
                this.loadedCertificates = this.installCertificateService.GetCertificatesWithoutIssue(
                    this.viewService,
                    this,
                    this.selectedDevices.ToList(),
                    filePaths, certificateType);

                // If the service returns no usable certificates, the message is cleared and Next
                // is disabled again. With three usable certificates it reads "3 certificate(s)
                // loaded".
                CertificateFileMessage = this.loadedCertificates.Any()
                    ? $"{this.loadedCertificates.Count} certificate(s) loaded"
                    : string.Empty;
            }
        }

        /// <summary>
        /// CAInAdm and GeneratedCA need no file, and neither does any disable operation, so all of
        /// these skip the page.
        /// </summary>
        private static bool ShouldSkipBrowsePage(WizardState wizardState)
        {
            return wizardState.CertificateWizardType == CertificateWizardType.CAInAdm
                   || wizardState.CertificateWizardType == CertificateWizardType.GeneratedCA
                   || wizardState.CertificateOperationType == CertificateOperationType.DisableHttps
                   || wizardState.CertificateOperationType == CertificateOperationType.DisableDot1X
                   || wizardState.CertificateOperationType == CertificateOperationType.DisableCombined;
        }

        /// <summary>
        /// The three checks match distinct values. For any other operation, CertificateTypeText
        /// keeps its previous value.
        /// </summary>
        private void SetCertificateTypeText(WizardState wizardState)
        {
            if (wizardState.CertificateOperationType == CertificateOperationType.EnableHttps)
            {
                CertificateTypeText = Resources.UploadServerCertText;
            }

            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X)
            {
                CertificateTypeText = Resources.UploadClientCertText;
            }

            if (wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                CertificateTypeText = Resources.UploadCombinedCert;
            }
        }
    } 
}

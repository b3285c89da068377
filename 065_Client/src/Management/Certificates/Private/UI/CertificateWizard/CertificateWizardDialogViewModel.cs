/*
 * Backs the certificate wizard dialog by assembling its pages and handing them to a wizard control
 * view model that runs them. The constructor passes four pages in order: choose operation, choose
 * certificate type, browse for certificate, and summary. With them go the shared WizardState and
 * the complete and cancel callbacks. When the wizard finishes or is cancelled, those callbacks
 * close the dialog with true or false through DialogResultCommand.
 */
using Telvonex.UI.Mvvm;

using Client.Common.UI.Wizard;
using Client.Management.Certificates.Private.UI.CertificateWizard.BrowseForCertificate;
using Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateOperation;
using Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateType;
using Client.Management.Certificates.Private.UI.CertificateWizard.Summary;

namespace Client.Management.Certificates.Private.UI.CertificateWizard
{
    /// <summary>
    /// Defines the view model for the <see cref="CertificateWizardDialog"/>.
    /// </summary>
    internal class CertificateWizardDialogViewModel : DialogViewModelBase, ICertificateWizardDialogViewModel
    {
        private readonly IWizardControlViewModel<WizardState> wizardControlViewModel;

        public CertificateWizardDialogViewModel(
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            IChooseCertificateOperationControlViewModel chooseCertificateOperationControlViewModel,
            IChooseCertificateTypeControlViewModel chooseCertificateTypeControlViewModel,
            IBrowseForCertificateControlViewModel browseForCertificateControlViewModel,
            ISummaryControlViewModel summaryControlViewModel,
            WizardState wizardState)
        {
            var pages = new IWizardPage<WizardState>[] {
                chooseCertificateOperationControlViewModel,
                chooseCertificateTypeControlViewModel,
                browseForCertificateControlViewModel,
                summaryControlViewModel };
            // From here on, the WizardState property reads the state back from the wizard control
            // rather than keeping the constructor argument.
            this.wizardControlViewModel = wizardProvider.Provide(wizardState, pages, this.CompleteWizard, this.CancelWizard);
        }

        /// <summary>
        /// Gets the wizard control view model.
        /// </summary>
        public IWizardControlViewModel<WizardState> WizardControlViewModel
        {
            get
            {
                return this.wizardControlViewModel;
            }
        }

        /// <summary>
        /// Gets a current wizard state.
        /// </summary>
        public WizardState WizardState
        {
            get
            {
                return this.wizardControlViewModel.WizardState;
            }
        }

        /// <summary>
        /// Passed to the wizard as its cancel callback; closes the dialog with a false result.
        /// </summary>
        private void CancelWizard()
        {
            this.DialogResultCommand.Execute(false);
        }

        /// <summary>
        /// Passed to the wizard as its completion callback; closes the dialog with a true result.
        /// </summary>
        private void CompleteWizard()
        {
            this.DialogResultCommand.Execute(true);
        }
   }
}

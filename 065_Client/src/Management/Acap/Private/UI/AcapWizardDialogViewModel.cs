/*
 * Builds the view model behind the ACAP install wizard dialog. It hands a wizard provider the
 * shared InstallWizardState, a fixed sequence of five page view models and two callbacks, and
 * keeps the wizard control the provider returns. Completing the wizard closes the dialog with
 * result true, and cancelling closes it with false, both through the base class's
 * DialogResultCommand.
 */
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Client.Management.Acap.Private.UI.AddLicenses;
using Client.Management.Acap.Private.UI.ReadyToInstall;
using Client.Management.Acap.Private.UI.SelectApplication;
using Client.Properties;
using Client.Common.UI.Wizard;
using Client.Management.Acap.Private.UI.SelectLicenseType;
using Client.Management.Acap.Private.UI.SelectInstallBehavior;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// The view model for the Acap wizard dialog.
    /// </summary>
    internal class AcapWizardDialogViewModel : DialogViewModelBase, IAcapWizardDialogViewModel
    {
        private readonly IWizardControlViewModel<InstallWizardState> wizardControlViewModel;

        /// <summary>Initializes a new instance of the <see cref="AcapWizardDialogViewModel"/> class.</summary>
        public AcapWizardDialogViewModel(
            IWizardControlViewModelProvider<InstallWizardState> wizardProvider,
            ISelectApplicationControlViewModel selectApplicationViewModel,
            ISelectLicenseTypeControlViewModel selectLicenseTypeControlViewModel,
            IAddLicensesControlViewModel addLicensesViewModel,
            IReadyToInstallControlViewModel readyToInstallViewModel,
            SelectInstallBehaviorControlViewModel selectInstallControlViewModel,
            InstallWizardState installWizardState)
        {
            // The provider receives the pages in this order: application, install behavior,
            // license type, licenses, ready to install. Reordering the array changes the sequence
            // it is given.
            var pages = new IWizardPage<InstallWizardState>[]
            {
                selectApplicationViewModel,
                selectInstallControlViewModel,
                selectLicenseTypeControlViewModel,
                addLicensesViewModel,
                readyToInstallViewModel
            };
            // The provider decides when CompleteWizard or CancelWizard runs. This class never
            // calls them itself.
            this.wizardControlViewModel = wizardProvider.Provide(installWizardState, pages, this.CompleteWizard, this.CancelWizard);
        }

        /// <summary>
        /// Gets the wizard control view model.
        /// </summary>
        public IWizardControlViewModel<InstallWizardState> WizardControlViewModel
        {
            get { return this.wizardControlViewModel; }
        }

        /// <summary>
        /// Gets the install wizard state.
        /// </summary>
        public InstallWizardState InstallWizardState
        {
            // Read from the wizard control rather than from the constructor argument, so it
            // returns whatever state object the control holds.
            get { return this.wizardControlViewModel.WizardState; }
        }

        private void CancelWizard()
        {
            // False marks the dialog as cancelled. CompleteWizard passes true instead.
            this.DialogResultCommand.Execute(false);
        }

        private void CompleteWizard()
        {
            this.DialogResultCommand.Execute(true);
        }
    }
}

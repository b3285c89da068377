/*
 * Dialog view model that hosts the create-configuration wizard. It hands the WizardState, the page
 * list and two callbacks to the wizard provider, and those callbacks close the dialog with a true
 * or false result.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Summary;
using Telvonex.UI.Mvvm;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard
{
    internal class CreateConfigurationWizardDialogViewModel : DialogViewModelBase, ICreateConfigurationWizardDialogViewModel 
    {
        private readonly IWizardControlViewModel<WizardState> wizardControlViewModel;

        public CreateConfigurationWizardDialogViewModel(
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            ISelectTabControlViewModel selectTabControlViewModel,
            ISummaryControlViewModel summaryControlViewModel,
            WizardState wizardState)
        {
            // The tabbed configuration page runs first and the summary page runs last.
            var wizardPages = new IWizardPage<WizardState>[] 
            { 
                selectTabControlViewModel,
                summaryControlViewModel
            };

            wizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);
        }

        public IWizardControlViewModel<WizardState> WizardControlViewModel => wizardControlViewModel;

        public WizardState WizardState => wizardControlViewModel.WizardState;

        /// <summary>
        /// Cancel closes the dialog with false and finish closes it with true, both through the
        /// inherited DialogResultCommand.
        /// </summary>
        private void CancelWizard()
        {
            DialogResultCommand.Execute(false);
        }
        private void CompleteWizard()
        {
            DialogResultCommand.Execute(true);
        }
    }
}

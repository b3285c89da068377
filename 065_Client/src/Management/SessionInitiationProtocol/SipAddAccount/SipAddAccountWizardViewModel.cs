/*
 * Dialog view model for the wizard, listing the CSV loading page followed by the action plan page.
 * It asks the wizard provider for a control view model over the shared state, passing callbacks
 * for completion and cancellation. Completing sets the dialog result to true and cancelling sets
 * it to false, which SipAddAccountWizardCommand reads to decide whether to add accounts.
 */
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.SipAddAccount.WizardPages;
using Client.Properties;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    internal class SipAddAccountWizardViewModel : DialogViewModelBase, IHelpSource
    {
        public SipAddAccountWizardViewModel(
            LoadCsvFileViewModel loadCsvFileViewModel,
            ActionPlanViewModel actionPlanViewModel,
            IWizardControlViewModelProvider<SipAddAccountWizardState> wizardProvider,
            SipAddAccountWizardState wizardState)
        {
            var setupPages = new IWizardPage<SipAddAccountWizardState>[]
            {
                loadCsvFileViewModel,
                actionPlanViewModel
            };
            this.WizardControlViewModel = wizardProvider.Provide(wizardState, setupPages, this.CompleteWizard, this.CancelWizard);
        }

        public string Title => Resources.Sip_AddAccounts_Title;

        public string HelpIdentifier => "add_sip_accounts.html";
        
        public IWizardControlViewModel<SipAddAccountWizardState> WizardControlViewModel { get; }

        private void CancelWizard()
        {
            // False here makes the command send cancel telemetry and skip adding accounts.
            this.DialogResultCommand.Execute(false);
        }

        private void CompleteWizard()
        {
            this.DialogResultCommand.Execute(true);
        }
    }
}

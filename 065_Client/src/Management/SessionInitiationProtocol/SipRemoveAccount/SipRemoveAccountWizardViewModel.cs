/*
 * Dialog view model for removing SIP accounts, built as a one-page wizard over a shared
 * SipRemoveAccountWizardState.
 */
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.SipRemoveAccount.WizardPages;
using System.Windows;
using System.Windows.Controls;
namespace Client.Management.SessionInitiationProtocol.SipRemoveAccount
{
    public class SipRemoveAccountWizardViewModel : DialogViewModelBase, IHelpSource
    {
        public SipRemoveAccountWizardViewModel(RemoveAccountViewModel removeAccountViewModel, IWizardControlViewModelProvider<SipRemoveAccountWizardState> wizardProvider, SipRemoveAccountWizardState wizardState)
        {            
           IWizardPage<SipRemoveAccountWizardState>[] wizardPages = new IWizardPage<SipRemoveAccountWizardState>[]
            {                
                removeAccountViewModel,
            };
            // The provider receives the shared state, the page list, and the completion and cancel
            // callbacks. Each callback closes the dialog by executing DialogResultCommand with
            // true or false.
            WizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages,CompleteWizard,CancelWizard);
        }
        public string Title => Properties.Resources.Sip_RemoveAccounts_Title;

        /// <summary>
        /// Identifier of the help page exposed through IHelpSource.
        /// </summary>
        public string HelpIdentifier => "remove_sip_accounts.html";

        public IWizardControlViewModel<SipRemoveAccountWizardState> WizardControlViewModel { get; }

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

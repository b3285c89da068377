/*
 * View model for the SIP wizard dialog. It hands six page view models and the shared state to a
 * wizard control provider, along with completion and cancel callbacks. Those callbacks close the
 * dialog with a true or false result, and the launching command checks that result to decide
 * whether to apply the settings.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;
using Client.Properties;

namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    internal class SipConfigurationWizardViewModel : DialogViewModelBase,
                                                     ISipConfigurationWizardViewModel
    {
        public SipConfigurationWizardViewModel(
            ILoadCsvFileViewModel loadCsvFileViewModel,
            ICsvToDeviceMappingViewModel csvToDeviceMappingViewModel,
            IEnablePortsViewModel enablePortsViewModel,
            ICallAudioViewModel callAudioViewModel,
            INatTraversalViewModel natTraversalViewModel,
            IActionPlanViewModel actionPlanViewModel,
            IWizardControlViewModelProvider<SipConfigurationWizardState> wizardProvider,
            SipConfigurationWizardState wizardState)
        {
            // The pages are handed to the provider in this sequence: CSV loading, CSV-to-device
            // mapping, ports, call audio, NAT traversal, and the action plan.
            IWizardPage<SipConfigurationWizardState>[] wizardPages =
            {
                loadCsvFileViewModel,
                csvToDeviceMappingViewModel,
                enablePortsViewModel,
                callAudioViewModel,
                natTraversalViewModel,
                actionPlanViewModel,
            };
            // The provider gets the shared state together with the two callbacks, so the wizard
            // control can end the dialog either way.
            WizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);
        }


        public string Title => Resources.Sip_SettingsWizardHeader;

        public string HelpIdentifier => "sip_settings.html";

        public IWizardControlViewModel<SipConfigurationWizardState> WizardControlViewModel { get; }

        private void CancelWizard()
        {
            // A false result makes the launching command record a cancel and apply nothing.
            DialogResultCommand.Execute(false);
        }

        private void CompleteWizard()
        {
            // A true result is the only outcome that lets the command apply the collected
            // settings.
            DialogResultCommand.Execute(true);
        }
    }
}

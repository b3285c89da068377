/*
 * Builds the add-devices wizard dialog. It creates one WizardState for the chosen server and hands
 * it, together with five pages in fixed order, to a wizard control provider. The dialog closes
 * with true when the wizard completes and with false when it is cancelled. The title adds the
 * server name when several servers exist, and the help topic depends on whether IP range search is
 * used.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
using Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall;
using Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange;
using Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword;
using System.Globalization;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public class DeviceWizardDialogViewModel : DialogViewModelBase, IDeviceWizardDialogViewModel
    {
        private readonly IServerInformationService serverInformationService;
        private readonly ServerId serverId;
        private readonly IWizardControlViewModel<WizardState> wizardControlViewModel;

        public DeviceWizardDialogViewModel(
            IServerInformationService serverInformationService,  
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            IIPRangeControlViewModel ipRangeControlViewModel,
            IDeviceSearchControlViewModel deviceSearchViewModel,
            ISetPasswordControlViewModel setPasswordViewModel,
            IReadyToInstallControlViewModel readyToInstallViewModel,
            IDeviceInstallControlViewModel deviceInstallControlViewModel,
            DeviceWizardDialogParameters parameters)
        {
            this.serverInformationService = serverInformationService;

            serverId = parameters.ServerId;

            // This single state object is handed to the provider with the pages; the WizardState
            // property reads it back from the wizard control.
            WizardState wizardState = new WizardState(parameters.ServerId);
            
            // Array order is the page order: IP range, device search, set password, ready to
            // install, install.
            IWizardPage<WizardState>[] pages = new IWizardPage<WizardState>[]
            {
                ipRangeControlViewModel,
                deviceSearchViewModel,
                setPasswordViewModel,
                readyToInstallViewModel,
                deviceInstallControlViewModel
            };
            
            // The IP range page learns from the parameters whether it is in use, before the wizard
            // is built.
            ipRangeControlViewModel.UseIpRangeSearch = parameters.UseIPRangeSearch;

            wizardControlViewModel = wizardProvider.Provide(wizardState, pages, CompleteWizard, CancelWizard);

            HelpIdentifier = parameters.UseIPRangeSearch ? 
                "DeviceWizardDialog_AddDevicesFromIP" : 
                "DeviceWizardDialog_AddDevices";
        }

        public string Title
        {
            get
            {
                if (serverInformationService.HasMoreThanOneServer)
                {
                    // With more than one server, the resource format combines the base title with
                    // the name of the server looked up by this dialog's server id.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.ServerDialogTitle, Properties.Resources.DeviceWizardDialogViewModel_Title,
                        serverInformationService.TryGetServerInformation(serverId).Name);
                }

                return Properties.Resources.DeviceWizardDialogViewModel_Title;
            }
        }

        public IWizardControlViewModel<WizardState> WizardControlViewModel
        {
            get { return wizardControlViewModel; }
        }

        public WizardState WizardState
        {
            get { return wizardControlViewModel.WizardState; }
        }

        public string HelpIdentifier { get; private set; }

        private void CancelWizard()
        {
            // False closes the dialog as cancelled; CompleteWizard passes true.
            DialogResultCommand.Execute(false);
        }

        private void CompleteWizard()
        {
            DialogResultCommand.Execute(true);
        }
    }
}

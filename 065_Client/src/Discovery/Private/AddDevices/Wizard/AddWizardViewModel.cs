/*
 * Assembles the add-device wizard. From the cameras and devices in the shared WizardState, it
 * marks pages to skip, orders the seven pages and sets the window title. It then hands the pages,
 * plus completion and cancel callbacks, to the wizard control provider. Completing or cancelling
 * the wizard closes the dialog with true or false.
 */
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Discovery.Private.AddDevices.Wizard.Configuration.Quick;
using Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner;
using Client.Discovery.Private.AddDevices.Wizard.Install;
using Client.Discovery.Private.AddDevices.Wizard.Password;
using Client.Discovery.Private.AddDevices.Wizard.Result;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using Client.Discovery.Private.AddDevices.Wizard.Method;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Method;
using IMethodViewModel = Client.Discovery.Private.AddDevices.Wizard.Method.IMethodViewModel;

namespace Client.Discovery.Private.AddDevices.Wizard
{
    internal class AddWizardViewModel : DialogViewModelBase, IAddWizardViewModel
    {
        public AddWizardViewModel(IServerInformationService serverInformationService,
            ISetPasswordViewModel password,
            IMethodViewModel method,
            IQuickConfigurationViewModel quickConfiguration,
            ISiteDesignerImportViewModel siteDesignerImportViewModel,
            ISiteDesignerConfigurationViewModel siteDesignerConfigurationViewModel,
            IInstallViewModel install,
            IResultViewModel result,
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            WizardState wizardState)
        {
            // The password page is skipped unless some camera or device has IsPasswordProtected
            // equal to false. With cameras reporting true and false it is shown; with no cameras
            // and no devices, All returns true, so it is skipped.
            password.IsSkipped =
                wizardState.Cameras.All(c => c.IsPasswordProtected != false) &&
                wizardState.Devices.All(d => d.IsPasswordProtected != false);
            if (!wizardState.Cameras.Any())
            {
                quickConfiguration.IsSkipped = true;
            }

            // The method and site designer pages are skipped when there are no cameras or when
            // every camera is a view area or a recorder; one recorder plus one ordinary camera
            // keeps them.
            if (!wizardState.Cameras.Any() || wizardState.Cameras.All(c => c.Device.IsViewArea || c.Device.ProductType == ProductType.Recorder))
            {
                method.IsSkipped = true;
                siteDesignerImportViewModel.IsSkipped = true;
                siteDesignerConfigurationViewModel.IsSkipped = true;
            }

            // The order here is the order the pages appear, and skipped pages still stay in the
            // array.
            var wizardPages = new IWizardPage<WizardState>[]
            {
                password, method, siteDesignerImportViewModel, siteDesignerConfigurationViewModel, quickConfiguration, install, result
            };

            if (serverInformationService.HasMoreThanOneServer)
            {
                // The null-conditional gives a null name when no server information is found for
                // ServerId.
                string serverName = serverInformationService.TryGetServerInformation(wizardState.ServerId)?.Name;
                // Only the camera count picks the wording, and zero cameras uses the
                // multiple-device title.
                string titleResourceName = wizardState.Cameras.Count() == 1
                    ? Resources.AddWizardViewModel_TitleMultipleServersOneDevice
                    : Resources.AddWizardViewModel_TitleMultipleServersMultipleDevices;
                Title = ResourcesExtension.FormatUI(titleResourceName, serverName);
            }
            else
            {
                Title = wizardState.Cameras.Count() == 1
                    ? Resources.AddWizardViewModel_TitleOneServersOneDevice
                    : Resources.AddWizardViewModel_TitleOneServersMultipleDevices;
            }

            WizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);
        }

        public IWizardControlViewModel<WizardState> WizardControlViewModel { get; set; }

        public string Title
        {
            get => Get<string>();
            private set => Set(value);
        }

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

/*
 * Hosts the add-device wizard and owns the window title. It orders the wizard pages and hands
 * them, with the shared WizardState, to the wizard control provider along with callbacks that
 * close the dialog. The initial title depends on whether several servers exist and on how many
 * cameras are being added. After the user moves to a page that comes after the result page, the
 * title changes to a configure title, and this switch relies on the page order fixed in the
 * constructor.
 */
using System.ComponentModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderDiskFormatting;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderEncryption;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.ConfigurationResult;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Install;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Method;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
using CA.Core.Properties;
using Client.Properties;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard
{
    internal class AddWizardViewModel : DialogViewModelBase, IAddWizardViewModel
    {
        private readonly string initialTitle;
        /// <summary>
        /// Kept only as a marker; its position in the page list decides when the title switches.
        /// </summary>
        private readonly IResultViewModel result;
        /// <summary>
        /// True only for more than one camera; zero cameras leaves it false.
        /// </summary>
        private readonly bool isMultipleCameras;

        public AddWizardViewModel(
            IServerInformationService serverInformationService,
            IMethodViewModel method,
            IQuickConfigurationViewModel quickConfiguration,
            IRecordingMethodsViewModel recordingMethodsViewModel,
            IImageHealthConfigurationViewModel imageHealthConfigurationViewModel,
            ISiteDesignerImportViewModel siteDesignerImportViewModel,
            ISiteDesignerConfigurationViewModel siteDesignerConfigurationViewModel,
            IInstallViewModel install,
            ITelvonexRecorderEncryptionViewModel telvonexRecorderEncryptionViewModel,
            ITelvonexRecorderDiskFormattingViewModel telvonexRecorderDiskFormattingViewModel,
            IResultViewModel result,
            IApplyInstallConfigurationViewModel applyConfiguration,
            IConfigurationResultViewModel configurationResult,
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            WizardState wizardState)
        {
            this.result = result;

            // Array order is the sequence handed to the provider. Encryption, disk formatting,
            // install and result come before the configuration pages, so method and every page
            // after it count as past the result page.
            var wizardPages = new IWizardPage<WizardState>[]
            {
                telvonexRecorderEncryptionViewModel,
                telvonexRecorderDiskFormattingViewModel,
                install,
                result,
                method,
                siteDesignerImportViewModel,    // Site designer methods need to be consecutive to be able to display 'Import Site Designer' settings if imported.
                siteDesignerConfigurationViewModel,
                recordingMethodsViewModel,
                imageHealthConfigurationViewModel,
                quickConfiguration,
                applyConfiguration,
                configurationResult
            };

            if (serverInformationService.HasMoreThanOneServer)
            {
                // Null when the server information is not found, since the name is read through
                // ?..
                var serverName = serverInformationService.TryGetServerInformation(wizardState.ServerId)?.Name;
                // Exactly one camera picks the one-device template; zero or several cameras pick
                // the multiple-devices template.
                var initialTitleTemplate = wizardState.Cameras.Count() == 1 ?
                    Resources.AddWizardViewModel_TitleMultipleServersOneDevice :
                    Resources.AddWizardViewModel_TitleMultipleServersMultipleDevices;

                initialTitle = initialTitleTemplate.FormatUI(serverName);
            }
            else
            {
                initialTitle = wizardState.Cameras.Count() == 1 ?
                    Resources.AddWizardViewModel_TitleOneServersOneDevice :
                    Resources.AddWizardViewModel_TitleOneServersMultipleDevices;
            }

            Title = initialTitle;

            if (wizardState.Cameras.Count() > 1)
            {
                isMultipleCameras = true;
            }

            // The provider receives the completion and cancel callbacks, which run
            // DialogResultCommand with true or false.
            WizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);
            // The title switch needs property change notifications. If the control does not
            // implement INotifyPropertyChanged, the title stays at initialTitle.
            if (WizardControlViewModel is INotifyPropertyChanged provider)
            {
                provider.PropertyChanged += OnWizardControlViewModelPropertyChanged;
            }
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

        private void OnWizardControlViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only page changes matter; other property changes are ignored.
            if (e.PropertyName == nameof(IWizardControlViewModel<WizardState>.CurrentWizardPage))
            {
                var currentPage = WizardControlViewModel.CurrentWizardPage;

                // Indexes come from WizardControlViewModel.WizardPages, not the local array. If
                // that list keeps the constructor's order, result is at index 3, so moving to
                // method at index 4 or later switches the title. Nothing here restores
                // initialTitle when moving back.
                var indexOfResultPage = WizardControlViewModel.WizardPages.IndexOf(result);
                if (WizardControlViewModel.WizardPages.IndexOf(currentPage) > indexOfResultPage)
                {
                    Title = isMultipleCameras ? Resources.AddWizardViewModel_TitleConfigureMultipleDevices 
                        : Resources.AddWizardViewModel_TitleConfigureSingleDevice;
                }
            }
        }
    }
}

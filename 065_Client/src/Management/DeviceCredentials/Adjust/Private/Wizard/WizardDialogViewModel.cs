/*
 * Assembles the credentials adjustment wizard from its three pages and closes the dialog with a
 * result when the wizard finishes or is cancelled.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Adjust.Private.Wizard.ActionAndFileSelect;
using Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect;
using Client.Management.DeviceCredentials.Adjust.Private.Wizard.DeviceActionList;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal class WizardDialogViewModel : DialogViewModelBase, IWizardDialogViewModel, IWizardOnChangeFunctions
    {
        public WizardDialogViewModel(
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            IActionAndFileSelectControlViewModel actionAndFileSelectControlViewModel,
            ICsvColumnSelectViewModel csvColumnSelectViewModel,
            IDeviceActionListViewModel deviceActionListViewModel,
            WizardState wizardState)
        {
            // The order here is the navigation order: action and file choice, then CSV column
            // selection, then the device action list.
            var wizardPages = new IWizardPage<WizardState>[]
            {
                actionAndFileSelectControlViewModel,
                csvColumnSelectViewModel,
                deviceActionListViewModel,
            };

            // The provider receives the shared state and the completion and cancel callbacks,
            // which set the dialog result to true or false.
            WizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);
            HelpIdentifier = "DeviceCredentialsAdjust";
        }

        public string TitleText => Properties.Resources.DeviceCredentialsAdjust_Title;

        public IWizardControlViewModel<WizardState> WizardControlViewModel { get; }

        /// <summary>
        /// Reads the state through the wizard control instead of keeping its own reference.
        /// </summary>
        public WizardState WizardState => WizardControlViewModel.WizardState;

        public string HelpIdentifier { get; }

		public void OnSizeChanged(SizeChangedEventArgs e)
        {
            // Every page that implements IWizardPageOnChangeFunctions gets the resize, with a flag
            // telling whether it is the page currently shown.
            foreach (var wizardPage in WizardControlViewModel.WizardPages)
            {
                var isCurrent = wizardPage == WizardControlViewModel.CurrentWizardPage;
                (wizardPage as IWizardPageOnChangeFunctions)?.OnSizeChanged(e, isCurrent);
            }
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

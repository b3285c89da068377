/*
 * Dialog view model that assembles the three-page provide-credentials wizard and closes the dialog
 * with its result. The array order fixes the page order: method and file, CSV columns, then device
 * actions. The wizard provider receives the shared state, the pages, and the complete and cancel
 * callbacks, which set the dialog result to true and false. Size changes are passed to every page
 * that implements IWizardPageOnChangeFunctions, together with whether it is the current page.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Provide.Private.Wizard.ActionAndFileSelect;
using Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect;
using Client.Management.DeviceCredentials.Provide.Private.Wizard.DeviceActionList;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Properties;
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard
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
            IWizardPage<WizardState>[] wizardPages = new IWizardPage<WizardState>[]
            {
                actionAndFileSelectControlViewModel,
                csvColumnSelectViewModel,
                deviceActionListViewModel
            };

            // OnSizeChanged walks this object's pages, so it depends on this assignment having
            // been made in the constructor.
            WizardControlViewModel = wizardProvider.Provide(wizardState, wizardPages, CompleteWizard, CancelWizard);

            WizardState = wizardState;

            HelpIdentifier = "DeviceCredentialsProvide";
        }

        public IWizardControlViewModel<WizardState> WizardControlViewModel { get; }

        /// <summary>
        /// The state passed to the constructor; it also reaches the pages through the wizard
        /// control.
        /// </summary>
        public WizardState WizardState { get; }

        public string TitleText => Resources.DeviceCredentialsProvide_Title;

        public string HelpIdentifier { get; }

        public void OnSizeChanged(SizeChangedEventArgs e)
        {
            foreach (IWizardPage<WizardState> wizardPage in WizardControlViewModel.WizardPages)
            {
                bool isCurrentWizardPage = wizardPage == WizardControlViewModel.CurrentWizardPage;
                (wizardPage as IWizardPageOnChangeFunctions)?.OnSizeChanged(e, isCurrentWizardPage);
            }
        }

        private void CancelWizard() => DialogResultCommand.Execute(false);

        private void CompleteWizard() => DialogResultCommand.Execute(true);
    }
}

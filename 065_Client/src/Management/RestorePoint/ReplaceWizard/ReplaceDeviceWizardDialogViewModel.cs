namespace Client.Management.RestorePoint.ReplaceWizard
{
    using Telvonex.UI.Mvvm;
    using Client.Management.RestorePoint.ReplaceWizard.RetrieveDiff;
    using Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration;
    using Client.Management.RestorePoint.ReplaceWizard.SelectDevices;
    using Client.Management.RestorePoint.ReplaceWizard.Summary;
    using Client.Common.UI.Wizard;
    using P = Client.Properties.Resources;

    /// <summary>
    /// The view model for the replace wizard
    /// </summary>
    internal class ReplaceDeviceWizardDialogViewModel : DialogViewModelBase, IReplaceDeviceWizardDialogViewModel
    {
        private readonly IWizardControlViewModel<WizardState> wizardControlViewModel;

        public ReplaceDeviceWizardDialogViewModel(
            ISelectDevicesControlViewModel selectDevicesControlViewModel,
            IRetrieveReplaceDiffControlViewModel retrieveReplaceDiffControlViewModel,
            ISelectTabControlViewModel selectTabControlViewModel,
            IReplaceSummaryControlViewModel replaceSummaryControlViewModel,
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            WizardState wizardState)
        {
            // The page order: the devices and restore point, the difference between them (the items and
            // supported types the configuration page offers), the configuration to copy, the summary.
            var wizardControls = new IWizardPage<WizardState>[]
                                              {
                                                  selectDevicesControlViewModel,
                                                  retrieveReplaceDiffControlViewModel,
                                                  selectTabControlViewModel,
                                                  replaceSummaryControlViewModel
                                              };

            Title = P.ReplaceDeviceWizard_Title;

            // Complete and cancel close the dialog with true or false.
            wizardControlViewModel = wizardProvider.Provide(wizardState, wizardControls, CompleteWizard, CancelWizard);
        }

        public IWizardControlViewModel<WizardState> WizardControlViewModel
        {
            get { return wizardControlViewModel; }
        }

        public string Title
        {
            get
            {
                return Get<string>();
            }

            private set
            {
                Set(value);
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

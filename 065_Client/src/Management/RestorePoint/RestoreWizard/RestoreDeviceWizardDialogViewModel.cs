namespace Client.Management.RestorePoint.RestoreWizard
{
    using WindowsClientApi;
    using Telvonex.UI.Mvvm;
    using Client.Management.RestorePoint.RestoreWizard.Summary;
    using Client.Management.RestorePoint.RestoreWizard.SelectTime;
    using Client.Management.RestorePoint.RestoreWizard.RetrieveDiff;
    using Client.Management.RestorePoint.RestoreWizard.TimeWarning;
    using Client.Common.UI.Wizard;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using Client.Properties;
    using System;
    using System.Linq;
    using P = Client.Properties.Resources;

    /// <summary>
    /// The view model for the restore wizard
    /// </summary>
    internal class RestoreDeviceWizardDialogViewModel : DialogViewModelBase, IRestoreDeviceWizardDialogViewModel
    {
        /// <summary>
        /// The wizard control view model.
        /// </summary>
        private readonly IWizardControlViewModel<WizardState> wizardControlViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreDeviceWizardDialogViewModel"/> class.
        /// </summary>
        /// <param name="selectTimeControlViewModel">The select time control view model.</param>
        /// <param name="timeWarningControlViewModel">The time warning control view model.</param>
        /// <param name="retrieveRestoreDiffControlViewModel">The retrieve diff control view model.</param>
        /// <param name="restoreSummaryControlViewModel">The restore summary control view model.</param>
        /// <param name="wizardProvider">
        /// The wizard provider.
        /// </param>
        /// <param name="wizardState">The initial wizard state.</param>
        public RestoreDeviceWizardDialogViewModel(
            ISelectTimeControlViewModel selectTimeControlViewModel,
            ITimeWarningControlViewModel timeWarningControlViewModel,
            IRetrieveRestoreDiffControlViewModel retrieveRestoreDiffControlViewModel,
            IRestoreSummaryControlViewModel restoreSummaryControlViewModel,
            IWizardControlViewModelProvider<WizardState> wizardProvider,
            WizardState wizardState)
        {
            // The array order is the page order the wizard steps through: select time, time
            // warning, retrieve diff, summary. The time warning page relies on the selected group
            // set by the page before it.
            var wizardControls = new IWizardPage<WizardState>[]
                                              {
                                                  selectTimeControlViewModel, 
                                                  timeWarningControlViewModel,
                                                  retrieveRestoreDiffControlViewModel, 
                                                  restoreSummaryControlViewModel
                                              };

            // Count() enumerates DevicesToRestore, and Single() below enumerates it again, so a
            // lazy sequence is walked twice. An empty sequence falls through to the generic title.
            if (wizardState.DevicesToRestore.Count() == 1)
            {
                // Exactly one device is guaranteed here by the Count() check, so Single() cannot
                // throw.
                var macAddress = wizardState.DevicesToRestore.Single().MacAddress;
                Title = ResourcesExtension.FormatUI(P.RestoreDevice_Title_OneDevice, macAddress);
            }
            else
            {
                Title = P.RestoreDevice_Title;
            }

            // The provider receives the pages with the complete and cancel callbacks, which close
            // the dialog with true or false.
            wizardControlViewModel = wizardProvider.Provide(wizardState, wizardControls, CompleteWizard, CancelWizard);
        }

        /// <summary>
        /// Gets the WizardControlViewModel
        /// </summary>
        public IWizardControlViewModel<WizardState> WizardControlViewModel
        {
            get { return wizardControlViewModel; }
        }

        /// <summary>
        /// Gets Title.
        /// </summary>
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

        /// <summary>
        /// Cancels the wizard.
        /// </summary>
        private void CancelWizard()
        {
            // A false dialog result means the user cancelled.
            DialogResultCommand.Execute(false);
        }

        /// <summary>
        /// Complete wizard.
        /// </summary>
        private void CompleteWizard()
        {
            // A true dialog result is what the caller sees when the user finishes on the summary
            // page.
            DialogResultCommand.Execute(true);
        }
    }
}

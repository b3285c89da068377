/*
 * Final wizard page that lists the devices and cameras that could not be added or configured. Each
 * time the page is entered, it rebuilds that list from the shared WizardState's install result. It
 * marks itself skipped when nothing failed and no unexpected error occurred. Next is enabled only
 * if at least one device was configured, back navigation is disabled, and the page writes nothing
 * back to the state.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Result
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Common.Telemetering;
    using Client.Properties;
    using CA.Core.Properties;
    using WindowsClientApi.DeviceHandling.Devices;

    internal class ResultViewModel : WizardPageViewModelBase<WizardState>, IResultViewModel
    {
        public override WizardCancelButtonText CancelButtonText => WizardCancelButtonText.Close;

        private readonly ICommandManagerService commandManager;

        /// <summary>
        /// Successfully added cameras plus successful device results.
        /// </summary>
        private int configuredDevices;
        /// <summary>
        /// Selected cameras plus selected devices.
        /// </summary>
        private int totalDevices;

        public ResultViewModel(ICommandManagerService commandManager)
        {
            this.commandManager = commandManager;
            UnsuccessfulDevices = new ObservableCollection<IFailedDeviceViewModel>();
        }

        public override string Title => Resources.AddDevicesResultView_AddDevicesFinished;

        public override string TelemetryName
        {
            get { return UserInteractionTelemetryResources.Result; }
        }

        public ObservableCollection<IFailedDeviceViewModel> UnsuccessfulDevices { get; }

        public bool HasUnsuccessfulDevices => UnsuccessfulDevices.Count > 0;

        public bool HasUnexpectedError
        {
            get { return Get<bool>(); }

            private set { Set(value); }
        }

        public override bool CanNavigateToPrevious => false;

        /// <summary>
        /// Next stays disabled when nothing was configured.
        /// </summary>
        public override bool CanNavigateToNext => configuredDevices > 0;

        public override bool ShowNextButton => true;

        public string DevicesAddedText
        {
            get
            {
                // One gives the singular text and zero gives an empty string. Larger counts format
                // the plural resource.
                if (configuredDevices == 1)
                {
                    return Resources.SetupWizard_OneDeviceWasAdded;
                }

                return configuredDevices <= 1 ? string.Empty : Client.Properties.ResourcesExtension.FormatUI(Resources.SetupWizard_SeveralDevicesWasAdded, new object[] { configuredDevices });
            }
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // On an unexpected error the failure list is not rebuilt and keeps any earlier
            // entries.
            if (wizardState.Result.UnexpectedError != null)
            {
                HasUnexpectedError = true;
            }
            else
            {
                HasUnexpectedError = false;
                // Cleared first so that re-entering the page does not duplicate entries.
                this.UnsuccessfulDevices.Clear();
                foreach (var result in wizardState.Result.DeviceResults)
                {
                    if (result.Result != DeviceOperationResult.Success)
                    {
                        // Each non-successful device result becomes a NotAdded entry whose error
                        // codes have only the second flag set.
                        UnsuccessfulDevices.Add(new FailedDeviceViewModel(result.Name, result.DisplayAddress, result.MacAddress, result.Model, result.Result, new InstallationErrorCodes(false, true, false, false, false, false, false, false, false, false))
                        {
                            ResultType = ResultType.NotAdded
                        });
                    }
                }

                if (wizardState.Result.CamerasNotAdded.Any())
                {
                    // The existing camera entries from the result are reused, and their ResultType
                    // is overwritten on those shared objects.
                    wizardState.Result.CamerasNotAdded.ToList().ForEach(fail =>
                    {
                        fail.ResultType = ResultType.NotAdded;
                        UnsuccessfulDevices.Add(fail);
                    });
                }

                // Entries appear in this order: failed devices, then cameras not added, then
                // cameras not configured.
                if (wizardState.Result.CamerasNotConfigured.Any())
                {
                    wizardState.Result.CamerasNotConfigured.ToList().ForEach(fail =>
                    {
                        fail.ResultType = ResultType.NotConfigured;
                        UnsuccessfulDevices.Add(fail);
                    });
                }
            }

            this.configuredDevices = wizardState.Result.CamerasSuccessfullyAdded.Count()
                                     + wizardState.Result.DeviceResults.Count(d => d.Result == DeviceOperationResult.Success);
            this.totalDevices = wizardState.Cameras.Count() + wizardState.Devices.Count();

            // Makes bound commands re-query whether they can run, since CanNavigateToNext depends
            // on the count just computed.
            this.commandManager.InvalidateRequerySuggested();

            // Example: no failed entries and no unexpected error means the page is skipped.
            this.IsSkipped = !HasUnsuccessfulDevices && !HasUnexpectedError;

            return TaskEx.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }
    }
}

/*
 * Presents the final page of the add-devices wizard: what failed, how many devices were installed,
 * and whether licensing needs attention. ApplyWizardDataToPageAsync reads the wizard state, fills
 * the failed-device list with a result type for each entry, and counts installed and total
 * devices. It then derives the license flags and text from those counts. The page allows no back
 * or next navigation; instead, both license commands raise NavigateToNext.
 */
using CA.Core.Properties;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Client.Configuration.Discovery.Private;
using Client.Configuration.Tab;

namespace Client.Discovery.Private.AddDevices.Wizard.Result
{
    internal class ResultViewModel : WizardPageViewModelBase<WizardState>, IResultViewModel
    {
        private readonly IConfigurationPageService configurationPageService;
        private readonly ICommandManagerService commandManager;

        /// <summary>
        /// Cameras added plus devices whose result is Success. Set in ApplyWizardDataToPageAsync
        /// and read by the text properties and the license logic.
        /// </summary>
        private int installedDevices;
        /// <summary>
        /// Number of cameras and devices the wizard tried to install. Used only in the cancel
        /// message.
        /// </summary>
        private int totalDevices;

        public ResultViewModel(ICommandManagerService commandManager, IConfigurationPageService configurationPageService)
        {
            this.commandManager = commandManager;
            this.configurationPageService = configurationPageService;
            UnsuccessfulDevices = new ObservableCollection<IFailedDeviceViewModel>();

            ManageLicenseCommand = new RelayCommand(ManageLicenses);
            ManageLaterLicenseCommand = new RelayCommand(ManageLicenseLater);
        }

        public override string Title => Resources.SetupWizard_InstallationFinished;

        public ObservableCollection<IFailedDeviceViewModel> UnsuccessfulDevices { get; }

        /// <summary>
        /// Computed from the list on each read.
        /// </summary>
        public bool HasUnsuccessfulDevices => UnsuccessfulDevices.Count > 0;

        public bool IsCanceled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool HasUnexpectedError
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public override bool CanNavigateToPrevious => false;

        public override bool CanNavigateToNext => false;

        public override WizardCancelButtonText CancelButtonText => WizardCancelButtonText.Close;

        /// <summary>
        /// Raised only by the two license commands.
        /// </summary>
        public override event System.EventHandler<System.EventArgs> NavigateToNext;

        /// <summary>
        /// Filled with installedDevices and then totalDevices, for example 3 and 5 after a cancel
        /// with three of five devices installed.
        /// </summary>
        public string CancelInformationMessage => Resources.SetupWizard_CancelInformationMessage.FormatUI(installedDevices, totalDevices);

        public string DevicesInstalledText
        {
            get
            {
                // Shows no text for zero installed devices, the singular text for one, and the
                // count formatted into the plural text for more.
                if (installedDevices == 1)
                {
                    return Resources.SetupWizard_OneDeviceWasInstalled;
                }

                return installedDevices > 1 ? Resources.SetupWizard_SeveralDevicesWasInstalled.FormatUI(installedDevices) : string.Empty;
            }
        }

        public bool RegistrationNeeded
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool HasLicenseNeed
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public string LicenseText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public bool ShowLicenseText
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public ICommand ManageLicenseCommand { get; }

        public ICommand ManageLaterLicenseCommand { get; }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // An unexpected error replaces the per-device failure list; only the error flag is
            // set.
            if (wizardState.Result.UnexpectedError != null)
            {
                HasUnexpectedError = true;
            }
            else
            {
                // Every device result other than Success becomes a failed entry marked NotAdded,
                // with only the camera-not-added error code set.
                foreach (AddDeviceResultDto unsuccessfullyAddedDevice in wizardState.Result.DeviceResults)
                {
                    if (unsuccessfullyAddedDevice.Result != DeviceOperationResult.Success)
                    {
                        UnsuccessfulDevices.Add(new FailedDeviceViewModel(unsuccessfullyAddedDevice.Name, unsuccessfullyAddedDevice.DisplayAddress, unsuccessfullyAddedDevice.MacAddress, unsuccessfullyAddedDevice.Model, unsuccessfullyAddedDevice.Result, new InstallationErrorCodes(false, cameraNotAdded: true, false, false, false, false, false, false, false)) { ResultType = ResultType.NotAdded });
                    }
                }

                if (wizardState.Result.CamerasNotAdded.Any())
                {
                    // Failed cameras already arrive as view models. They are marked with their
                    // result type and added as they are, so the wizard state's items change too.
                    wizardState.Result.CamerasNotAdded.ToList().ForEach(fail =>
                    {
                        fail.ResultType = ResultType.NotAdded;
                        UnsuccessfulDevices.Add(fail);
                    });
                }

                if (wizardState.Result.CamerasNotConfigured.Any())
                {
                    wizardState.Result.CamerasNotConfigured.ToList().ForEach(fail =>
                    {
                        fail.ResultType = ResultType.NotConfigured;
                        UnsuccessfulDevices.Add(fail);
                    });
                }

                if (wizardState.Result.CamerasNotConnectedToDrive.Any())
                {
                    // Cameras not connected to a drive are reported under NotConfigured and share
                    // that group's header and text.
                    wizardState.Result.CamerasNotConnectedToDrive.ToList().ForEach(fail =>
                    {
                        fail.ResultType = ResultType.NotConfigured;
                        UnsuccessfulDevices.Add(fail);
                    });
                }
            }

            IsCanceled = wizardState.Result.IsCanceled;
            // For example, 2 cameras added and 1 device with Success gives 3, counted even when an
            // unexpected error was flagged.
            installedDevices = wizardState.Result.CamerasSuccessfullyAdded + wizardState.Result.DeviceResults.Count(d => d.Result == DeviceOperationResult.Success);
            totalDevices = wizardState.Cameras.Count() + wizardState.Devices.Count();

            // Must run after installedDevices and HasUnexpectedError are set, since both decide
            // whether any license text appears. Command states are then re-queried so the buttons
            // reflect the new values.
            ApplyLicenseInformation(wizardState);
            commandManager.InvalidateRequerySuggested();

            // The work above is synchronous, so an already-completed task is returned.
            return TaskEx2.FromIsCompleted();
        }

        /// <summary>
        /// The result page adds nothing to the wizard state.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }

        private void ApplyLicenseInformation(WizardState wizardState)
        {
            // With an outright failure or no installed devices there is nothing to license, so all
            // license flags are switched off.
            if (HasUnexpectedError || installedDevices == 0)
            {
                RegistrationNeeded = false;
                HasLicenseNeed = false;
                ShowLicenseText = false;

                return;
            }

            // Registration is requested only on an unregistered system that is an NVR or was
            // upgraded. Upgraded systems get their own text.
            RegistrationNeeded = wizardState.LicenseStatus.LicenseMode == Client.Common.LicenseHandling.LicenseMode.Unregistered && (wizardState.LicenseStatus.IsNvr || wizardState.LicenseStatus.IsUpgraded);
            if (RegistrationNeeded)
            {
                ShowLicenseText = true;
                LicenseText = wizardState.LicenseStatus.IsUpgraded ? Resources.SetupWizard_Upgrade_RegistrationNeeded : Resources.SetupWizard_RegistrationNeeded;
            }
            else
            {
                // Otherwise, a system that is not fully licensed shows the sum of missing core and
                // universal licenses. For example, 2 core plus 1 universal gives the plural text
                // with 3.
                HasLicenseNeed = !wizardState.LicenseStatus.IsFullyLicensed;
                if (HasLicenseNeed)
                {
                    ShowLicenseText = true;

                    var noOfLicenses = wizardState.LicenseStatus.NumberOfCoreLicensesNeeded + wizardState.LicenseStatus.NumberOfUniversalLicensesNeeded;
                    LicenseText = noOfLicenses == 1 ? Resources.SetupWizard_OneLicenseNeed : Resources.SetupWizard_SeveralLicensesNeeded.FormatUI(noOfLicenses);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1801", Justification = "Required by interface")]
        private void ManageLicenses(object parameter)
        {
            Log.Info("ControlEvent - Manage licenses clicked, opening license dialog.");

            // The license management page is requested before NavigateToNext is raised.
            configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement);
            NavigateToNext?.Invoke(this, System.EventArgs.Empty);
        }

        [SuppressMessage("Microsoft.Design", "CA1801", Justification = "Required by interface")]
        private void ManageLicenseLater(object parameter)
        {
            Log.Info("ControlEvent - Manage licenses later clicked, closing camera wizard.");
            // Opens nothing and only raises the same event as ManageLicenses.
            NavigateToNext?.Invoke(this, System.EventArgs.Empty);
        }
    }
}

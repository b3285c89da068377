/*
 * A wizard page view model that lets the user pick a recording mode, a retention period in days or
 * unlimited, and the drives to record onto. ApplyWizardDataToPageAsync copies the shared wizard
 * state into private fields. OnLoadedAsync then subscribes to drive selection changes and loads
 * drives from the recording service using those fields. AppendToWizardData writes the choices back
 * and asks the service for the cameras to install. UpdateSelectedDrives keeps the selected drive
 * list in step with the drive collection and, whenever at least one drive is selected, has the
 * service update installed-camera information.
 */
using Client.Discovery;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Properties;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class ConfigureRecordingViewModel : WizardPageViewModelBase<SetupWizardState>, IConfigureRecordingViewModel
    {
        /// <summary>
        /// Inclusive bounds, used both by the days validation rule and in its formatted error
        /// message.
        /// </summary>
        private const int MaxNbrOfDays = 999;
        private const int MinNbrOfDays = 1;
        private readonly IConfigureRecordingService configureRecordingService;
        private readonly ICommandManagerService commandManagerService;
        private readonly IViewService viewService;
        /// <summary>
        /// Backing value for the three radio-button properties below, so exactly one of them reads
        /// true at a time.
        /// </summary>
        private RecordingType selectedRecordingType;

        /// <summary>
        /// Drives we show in "recording storage dropdown" are set by user to record into.
        /// </summary>
        private IList<DriveInfoData> selectedDrives;

        /// <summary>
        /// Drives that the user manually adds through the UI.
        /// </summary>
        private IList<DriveInfoData> networkDrives;

        /// <summary>
        /// Already installed cameras.
        /// </summary>
        private IEnumerable<CameraRecordingStorageInfoDto> alreadyInstalledCameras;
        private IEnumerable<DiscoveredCamera> selectedCameras;
        private ServerId serverId;

        public ConfigureRecordingViewModel(
            IConfigureRecordingService configureRecordingService,
            ICommandManagerService commandManagerService,
            IViewService viewService)
        {
            this.configureRecordingService = configureRecordingService;
            this.commandManagerService = commandManagerService;
            this.viewService = viewService;
            RecordingDrives = new SelectableCollection<IDriveViewModel>();
            AddNetworkShareCommand = new RelayCommand(AddNetworkShare);

            // The message is formatted once with the bounds, e.g. 1 and 999, before the rule is
            // registered.
            var daysValidationMessage = Resources.ValidationRuleMessage_MaximumDaysLimits.FormatUI(MinNbrOfDays, MaxNbrOfDays);
            // The second lambda reads the unlimited checkbox, so the days rule is tied to whether
            // unlimited retention is off.
            RegisterValidators(
                () => NbrOfDaysToKeepRecordings,
                () => !IsUnlimitedDaysChecked,
                new RecordingDaysValidationRule(daysValidationMessage, MinNbrOfDays, MaxNbrOfDays));

            ShowNoDrivesText = false;
            // Search again reruns the same load that OnLoadedAsync performs, reusing the current
            // selected and network drive lists.
            this.SearchAgainCommand = new RelayCommandAsync(LoadDrivesAsync);
        }

        public override string Title => Resources.ConfigureRecordingViewModel_Title;

        public bool IsMotionRecordingSelected
        {
            get
            {
                return selectedRecordingType == RecordingType.Motion;
            }

            // A false assignment is ignored, so clearing the previous radio button never resets
            // the mode; the notification refreshes all three flags together.
            set
            {
                if (value)
                {
                    selectedRecordingType = RecordingType.Motion;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsContinuousRecordingSelected
        {
            get
            {
                return selectedRecordingType == RecordingType.Continuous;
            }

            set
            {
                if (value)
                {
                    selectedRecordingType = RecordingType.Continuous;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        public bool IsNoRecordingMethodSelected
        {
            get
            {
                return selectedRecordingType == RecordingType.None;
            }

            set
            {
                if (value)
                {
                    selectedRecordingType = RecordingType.None;
                    NotifyAllPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// While unlimited is checked the stored text is hidden, not erased, so unchecking shows
        /// the earlier value again.
        /// </summary>
        public string NbrOfDaysToKeepRecordings
        {
            get
            {
                if (IsUnlimitedDaysChecked)
                {
                    return string.Empty;
                }

                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        public bool IsUnlimitedDaysChecked
        {
            get
            {
                return Get<bool>();
            }

            // Notifying all properties makes NbrOfDaysToKeepRecordings be re-read, switching
            // between empty text and the stored value.
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public SelectableCollection<IDriveViewModel> RecordingDrives { get; private set; }

        public ICommand AddNetworkShareCommand
        {
            get
            {
                return Get<ICommand>();
            }

            private set
            {
                Set(value);
            }
        }

        public ICommand SearchAgainCommand
        {
            get
            {
                return Get<ICommand>();
            }

            private set
            {
                Set(value);
            }
        }

        public bool IsLoadingDrives
        {
            get
            {
                return Get<bool>();
            }

            private set
            {
                Set(value);
            }
        }

        public bool ShowNoDrivesText
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }
        
        /// <summary>
        /// Next is enabled only when at least one drive is selected; LoadDrivesAsync calls
        /// InvalidateRequerySuggested so this is re-evaluated after loading.
        /// </summary>
        public override bool CanNavigateToNext
        {
            get
            {
                return RecordingDrives.Any(drive => drive.IsSelected);
            }
        }

        public override async Task OnLoadedAsync()
        {
            // Pairs with the unsubscription in OnUnloaded, so selection changes update the drive
            // lists only while the page is shown.
            RecordingDrives.SelectionChanged += OnSelectedDrivesChanged;
            await LoadDrivesAsync();
        }

        public override void OnUnloaded()
        {
            RecordingDrives.SelectionChanged -= OnSelectedDrivesChanged;
        }

        public override Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
        {
            serverId = wizardState.ServerId;
            selectedRecordingType = wizardState.RecordingType;
            // The wizard keeps days as an int; it is formatted with the invariant culture so the
            // text parses back in AppendToWizardData.
            NbrOfDaysToKeepRecordings = wizardState.DaysToKeepRecordings.ToString(CultureInfo.InvariantCulture);
            IsUnlimitedDaysChecked = wizardState.IsUnlimitedDaysChecked;
            // Copies are taken, so adding network drives here does not change the wizard state's
            // lists until AppendToWizardData assigns them back.
            this.selectedDrives = new List<DriveInfoData>(wizardState.SelectedDrives);
            this.networkDrives = new List<DriveInfoData>(wizardState.AddedNetworkDrives);
            this.alreadyInstalledCameras = wizardState.AlreadyInstalledCameras;
            this.selectedCameras = wizardState.SelectedCameras;
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
        {
            wizardState.RecordingType = selectedRecordingType;
            wizardState.IsUnlimitedDaysChecked = this.IsUnlimitedDaysChecked;
            wizardState.SelectedDrives = this.selectedDrives;
            wizardState.AddedNetworkDrives = this.networkDrives;
            int validDays;
            // If parsing fails, e.g. empty text while unlimited is checked, DaysToKeepRecordings
            // keeps its old value and validDays is 0.
            if (int.TryParse(this.NbrOfDaysToKeepRecordings, out validDays))
            {
                wizardState.DaysToKeepRecordings = validDays;
            }

            // For text "30" with unlimited unchecked this is a 30-day limit; with unlimited
            // checked it is null.
            var maxRecordingTime = !this.IsUnlimitedDaysChecked ? (TimeSpan?)TimeSpan.FromDays(validDays) : null;
            wizardState.CamerasToInstall = this.configureRecordingService.GetCamerasToInstall(maxRecordingTime);
        }

        private async Task LoadDrivesAsync()
        {
            IsLoadingDrives = true;
            this.ShowNoDrivesText = false;
            IEnumerable<IDriveViewModel> drives =
            await this.configureRecordingService.GetRecordingDrivesAsync(this.selectedDrives, this.networkDrives, this.serverId);
            // An empty result only shows the no-drives text: the existing drive list and selection
            // stay as they were and no command requery happens.
            if (!drives.Any())
            {
                IsLoadingDrives = false;
                this.ShowNoDrivesText = true;
                return;
            }

            // The collection is replaced wholesale, then selectedDrives is rebuilt from whichever
            // returned items are selected.
            RecordingDrives.Clear();
            RecordingDrives.AddRange(drives);
            IsLoadingDrives = false;
            UpdateSelectedDrives();
            this.commandManagerService.InvalidateRequerySuggested();
        }

        private void AddNetworkShare()
        {
            // A null result is logged and otherwise ignored.
            var networkDrive = this.configureRecordingService.AddNetworkShare(this);
            if (networkDrive == null)
            {
                Log.Warn("Null returned from add network share.");
                return;
            }

            // A share already in the list is reported to the user and not added a second time.
            if (IsAlreadyAdded(networkDrive))
            {
                Log.Info("Network share {0} already added to acs.", networkDrive.DriveName);
                this.viewService.ShowMessageBox(this, Resources.RecordingStorageSettings_DiskAlreadyAdded, Resources.RecordingStorageSettings_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Order matters: add to the collection, recompute sizes over all drives, remember the
            // share in networkDrives so reloads and the wizard state keep it, then refresh the
            // selection.
            this.RecordingDrives.Add(networkDrive);
            this.configureRecordingService.UpdateDriveSizes(RecordingDrives);
            this.networkDrives.Add(networkDrive.DriveInfoData);
            UpdateSelectedDrives();
        }

        /// <summary>
        /// Apart from trailing separators, names must match exactly and case-sensitively, so
        /// "\\srv\share\" matches "\\srv\share" but not "\\SRV\share".
        /// </summary>
        private bool IsAlreadyAdded(IDriveViewModel networkDrive)
        {
            return RecordingDrives.Any(d =>
            {
                // Ignore possible trailing slashes
                var dDriveName = d.DriveName.TrimEnd(new[] { '\\', '/' });
                return dDriveName == networkDrive.DriveName.TrimEnd(new[] { '\\', '/' });
            });
        }

        private void OnSelectedDrivesChanged(object sender, EventArgs e)
        {
            UpdateSelectedDrives();
        }

        /// <summary>
        /// selectedDrives always mirrors SelectedItems; when nothing is selected the service's
        /// installed-camera update is skipped.
        /// </summary>
        private void UpdateSelectedDrives()
        {
            this.selectedDrives = this.RecordingDrives.SelectedItems.Select(drive => drive.DriveInfoData).ToList();
            if (this.selectedDrives.Any())
            {
            configureRecordingService.UpdateInstalledCameras(this.RecordingDrives, selectedCameras, alreadyInstalledCameras);
            }
        }
	}
}

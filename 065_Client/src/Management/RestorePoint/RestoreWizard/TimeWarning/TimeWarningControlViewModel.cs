namespace Client.Management.RestorePoint.RestoreWizard.TimeWarning
{
    using System.Globalization;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Client.Properties;
    using WindowsClientApi;
    using Telvonex.Core.Threading;
    using Client.Common.UI.Wizard;
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using System.Collections.Generic;
    using System.Linq;
using System.Threading.Tasks;

    /// <summary>
    /// Time Warning Control View Model
    /// </summary>
    public class TimeWarningControlViewModel : WizardPageViewModelBase<WizardState>, ITimeWarningControlViewModel
    {
        /// <summary>
        /// List of all rp with correct group.
        /// </summary>
        private IList<RestorePointDiffViewModel> restorePointsWithCorrectGroup;

        /// <summary>
        /// List of all rp without correct group.
        /// </summary>
        private IList<RestorePointDiffViewModel> restorePointsWithDifferentGroup;

        /// <summary>
        /// List of all devices wihtout any rp.
        /// </summary>
        private IList<DeviceViewModel> devicesWithoutRestorePoints;

        /// <summary>
        /// Selected restore point group. 
        /// </summary>
        private RestorePointGroupViewModel selectedRestorePointGroup;

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title
        {
            get
            {
                // Before the first forward apply, both lists are null, so reading Title at that
                // point would throw.
                if (restorePointsWithDifferentGroup.Any() || devicesWithoutRestorePoints.Any())
                {
                    return Resources.RestoreDevice_SelectedTime_Title_With_Incorrect;
                }
                else
                {
                    return Resources.RestoreDevice_SelectedTime_Title_No_Incorrect;
                }
            }
        }

        /// <summary>
        /// Gets the subtitle.
        /// </summary>
        public string SelectedTimestampSubTitle
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.RestoreDevice_SelectedTime_SubTitle, selectedRestorePointGroup.LocalTimestamp.ToString("g", CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// List of all Restore Point with Different Group.
        /// </summary>
        public IList<RestorePointDiffViewModel> RestorePointsWithDifferentGroup
        {
            get
            {
                return restorePointsWithDifferentGroup;
            }

            set
            {
                restorePointsWithDifferentGroup = value;

                // Replacing either list raises change notifications for every property. Calling
                // Add on the lists afterwards does not notify, so the lists are always assigned
                // before they are filled.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// List of all devices without any Restore Point.
        /// </summary>
        public IList<DeviceViewModel> DevicesWithoutRestorePoints
        {
            get
            {
                return devicesWithoutRestorePoints; 
            }

            set
            {
                devicesWithoutRestorePoints = value;

                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Visibility of RPDiff grid and corresponding Header.
        /// </summary>
        public Visibility RestorePointsWithDifferentGroupVisibility
        {
            get
            {
                return RestorePointsWithDifferentGroup.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Visibility of Device grid and corresponding Header. 
        /// </summary>
        public Visibility NoRestorePointVisibility
        {
            get
            {
                return DevicesWithoutRestorePoints.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Apply new data to the this page.
        /// </summary>
        /// <param name="wizardState">The wizard state.</param>
        /// <param name="direction">The direction.</param>
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);
            Parameter.RequiresNotNull(wizardState.SelectedRestorePointGroup);
            // The categories are rebuilt only when moving forward. Going back keeps the earlier
            // result and the earlier selected group.
            if (direction == WizardDirection.Forward) 
            {
                selectedRestorePointGroup = wizardState.SelectedRestorePointGroup;
                // DevicesWithoutRestorePoints and RestorePointsWithDifferentGroup are set through
                // their properties so the view is notified. The correct-group list is a plain
                // field with no binding.
                DevicesWithoutRestorePoints = new List<DeviceViewModel>();
                restorePointsWithCorrectGroup = new List<RestorePointDiffViewModel>();
                RestorePointsWithDifferentGroup = new List<RestorePointDiffViewModel>();

                AssignRestorePointGroupsToCategories(wizardState.RestorePointGroups, wizardState.DevicesToRestore);
                NotifyAllPropertiesChanged();
            }

            // The page is skipped when every device has a restore point in the selected group or
            // at its timestamp. It is recomputed in both directions.
            IsSkipped = !(RestorePointsWithDifferentGroup.Any() || DevicesWithoutRestorePoints.Any());

            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        /// Appends the previously remembered data to provided wizard state.
        /// </summary>
        /// <param name="wizardState">Wizard state to get the missing data from.</param>
        /// <param name="direction">The direction.</param>
        /// <remarks>
        /// The wizard step is required to append any data it captured previously into current wizard state object.
        /// </remarks>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Devices that have no restore point are left out, so SelectedRestorePoints can hold
            // fewer entries than DevicesToRestore. Correct-group points come first in the list.
            wizardState.SelectedRestorePoints = restorePointsWithCorrectGroup.Concat(RestorePointsWithDifferentGroup).ToList();
        }

        /// <summary>
        /// Assign the restore point groups to ether a device with correct rp or devices with different/no rep.
        /// </summary>
        /// <param name="restorePointGroups">
        /// The restore point groups.
        /// </param>
        /// <param name="devices">
        /// The devices.
        /// </param>
        private void AssignRestorePointGroupsToCategories(IEnumerable<RestorePointGroupViewModel> restorePointGroups, IEnumerable<DeviceViewModel> devices)
        {
            // remove restore points above the selected one then order by date
            var sortedRestorePointGroups = restorePointGroups
                        .Where(restorePointGroup => restorePointGroup.LocalTimestamp <= selectedRestorePointGroup.LocalTimestamp || restorePointGroup.GroupId == selectedRestorePointGroup.GroupId)
                        .OrderByDescending(restorePointGroup => restorePointGroup.LocalTimestamp)
                        .ToList();

            foreach (var device in devices)
            {
                // HasDevice returned true for this group, so First() below finds the point.
                var assignedGroup = sortedRestorePointGroups.FirstOrDefault(group => group.HasDevice(device.DeviceId));

                if (assignedGroup == null)
                {
                    DevicesWithoutRestorePoints.Add(device);
                    continue;
                }

                var restorePoint = assignedGroup.RestorePoints.First(point => point.Device.DeviceId == device.DeviceId);
                var restorePointDiffViewModel = new RestorePointDiffViewModel(assignedGroup, restorePoint);

                // A different group with exactly the same local timestamp still counts as correct
                // and does not raise a warning.
                if (selectedRestorePointGroup.GroupId == assignedGroup.GroupId || 
                    selectedRestorePointGroup.LocalTimestamp == assignedGroup.LocalTimestamp)
                {
                    restorePointsWithCorrectGroup.Add(restorePointDiffViewModel);
                    restorePointDiffViewModel.WrongTime = false;
                }
                else
                {
                    RestorePointsWithDifferentGroup.Add(restorePointDiffViewModel);
                    restorePointDiffViewModel.WrongTime = true;
                }
            }
        }
    }
}

namespace Client.Management.RestorePoint.RestoreWizard
{
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using System.Collections.Generic;

    /// <summary>
    /// State for the wizard.
    /// </summary>
    public class WizardState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WizardState"/> class.
        /// </summary>
        /// <param name="restorePointGroups">The restore point groups.</param>
        /// <param name="devicesToRestore">The devices to restore.</param>
        public WizardState(IEnumerable<RestorePointGroupViewModel> restorePointGroups, IEnumerable<DeviceViewModel> devicesToRestore)
        {
            // Both sequences are stored as given, not copied, so later enumeration reflects the
            // caller's source.
            RestorePointGroups = restorePointGroups;
            DevicesToRestore = devicesToRestore;
        }

        /// <summary>
        /// Gets the restore point groups.
        /// </summary>
        public IEnumerable<RestorePointGroupViewModel> RestorePointGroups { get; private set; }

        /// <summary>
        /// Gets the devices to restore.
        /// </summary>
        public IEnumerable<DeviceViewModel> DevicesToRestore { get; private set; }

        /// <summary>
        /// Gets or sets the selected restore point group.
        /// </summary>
        public RestorePointGroupViewModel SelectedRestorePointGroup { get; set; }

        /// <summary>
        /// Gets or sets the selected restore points.
        /// </summary>
        public IList<RestorePointDiffViewModel> SelectedRestorePoints { get; set; }
    }
}

namespace Client.Management.RestorePoint.ReplaceWizard
{
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// State for the replace wizard: the pages write the chosen devices, restore point and items into it,
    /// and the replace command reads them when the wizard is finished.
    /// </summary>
    public class WizardState
    {
        /// <summary>
        /// Gets or sets the device whose restore point is used.
        /// </summary>
        public ManageableDeviceDto SourceDevice { get; set; }

        /// <summary>
        /// Gets or sets the device that replaces it.
        /// </summary>
        public ManageableDeviceDto TargetDevice { get; set; }

        /// <summary>
        /// Gets or sets the restore point to apply.
        /// </summary>
        public RestorePointIdDto SelectedRestorePointId { get; set; }

        /// <summary>
        /// Gets or sets the item types the target device supports.
        /// </summary>
        public IList<RestorePointItemTypeDto> SupportedTypes { get; set; } = new List<RestorePointItemTypeDto>();

        /// <summary>
        /// Gets or sets the items of the restore point that differ from the target device.
        /// </summary>
        public IList<RestorePointItemViewModel> AvailableRestorePointItems { get; set; } = new List<RestorePointItemViewModel>();

        /// <summary>
        /// Gets or sets the items chosen to restore.
        /// </summary>
        public IList<RestorePointItemViewModel> SelectedRestorePointItems { get; set; } = new List<RestorePointItemViewModel>();

        /// <summary>
        /// Gets the item types to restore.
        /// </summary>
        public ISet<RestorePointItemTypeDto> ActivatedPlugins { get; } = new HashSet<RestorePointItemTypeDto>();
    }
}

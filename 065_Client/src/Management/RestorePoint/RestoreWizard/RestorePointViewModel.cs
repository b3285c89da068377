namespace Client.Management.RestorePoint.RestoreWizard
{
    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// This pairs one device with one stored configuration, and records the first group in which
    /// that configuration appears.
    /// </summary>
    public class RestorePointViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePointViewModel"/> class.
        /// </summary>
        /// <param name="restorePointId">
        /// The restore point id.
        /// </param>
        /// <param name="firstGroupId">
        /// The first group id where the configuration appears.
        /// </param>
        /// <param name="device">
        /// The device.
        /// </param>
        public RestorePointViewModel(RestorePointIdDto restorePointId, RestorePointGroupIdDto firstGroupId, DeviceViewModel device)
        {
            RestorePointId = restorePointId;
            FirstGroupId = firstGroupId;
            Device = device;
        }

        /// <summary>
        /// Gets the restore point id.
        /// </summary>
        public RestorePointIdDto RestorePointId { get; private set; }

        /// <summary>
        /// Gets or sets the first group id where the configuration appears.
        /// </summary>
        public RestorePointGroupIdDto FirstGroupId { get; set; }

        /// <summary>
        /// Gets the device.
        /// </summary>
        public DeviceViewModel Device { get; private set; }
    }
}

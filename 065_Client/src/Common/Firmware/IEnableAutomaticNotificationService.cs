namespace Client.Common.Firmware {
    using WindowsClientApi.DeviceHandling.Firmware.Dtos;

    /// <summary>Service for controlling state of firmware uptodate notifications</summary>
    public interface IEnableAutomaticNotificationService {
        /// <summary>
        /// Checking if the notification should be removed. If enableAutomatic settings are now set then remove the notifications
        /// </summary>
        /// <param name="dto"> dto</param>
        void CheckIfNotificationShouldBeRemoved(FirmwareSettingsDto dto);
    }
}

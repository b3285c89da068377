/*
 * Holds flags that start false and record which warnings the user has chosen not to see again.
 */
namespace Client.Configuration.Application.Settings
{
    public class DoNotShowAgainList
    {
        public bool IsLicenseSupportExpiryAdminSuppressed { get; set; }

        public bool IsLicenseSupportExpiryUserSuppressed { get; set; }

        public bool IsImageConfigurationSettingsWarningSuppressed { get; set; }

        public bool IsDeviceMaintenanceWarningSuppressed { get; set; }
    }
}

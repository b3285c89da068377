/*
 * Orders the configuration items. Declaration order gives each member its underlying integer,
 * starting at zero, so inserting or moving a member shifts the values of every member after it.
 */
using System.Diagnostics.CodeAnalysis;

namespace Client.Configuration.Tab
{
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    public enum ConfigureItemSortOrder
    {
        /// <summary>
        /// DeviceDiscovery is 0, and SystemDescription, declared last, has the highest value.
        /// </summary>
        DeviceDiscovery,
        CameraConfiguration,
        AuxDeviceConfiguration,
        AudioVideoConfiguration,
        ImageConfiguration,
        PtzConfiguration,
        DeviceManagement,
        ExternalDataManagement,
        RecordingStorage,
        CameraStorage,
        Schedule,
        RecordingMethod,
        ServerIOSettings,
        AdvancedRules,
        ConnectionStatus,
        ClientGeneral,
        ClientStreamingSettings,
        UpgradeFirmware,
        SecureRemoteAccess,
        HealthMonitoring,
        SoftwareUpgradeChecker,
        ScheduleExport,
        IncidentReport,
        ServerGeneral,
        BuiltInSwitch,
        LicenseStatus,
        DeviceLicenseStatus,
        LicenseKeys,
        UserPermission,
        Certificates,
        WebPageConfiguration,
        Plugins,
        // the system page (Acm/AcsSystemControlViewModel)
        AcmSystem,
        // the ConnectedServices/SystemDescriptionExport page
        SystemDescription
    }
}

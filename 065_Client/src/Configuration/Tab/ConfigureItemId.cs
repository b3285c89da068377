namespace Client.Configuration.Tab;

/// <summary>
/// Identifies configuration pages for navigation; unless the names are persisted, adding members at
/// the end avoids changing existing values.
/// </summary>
public enum ConfigureItemId
{
    DeviceDiscovery,
    Cameras,
    Devices,
    StreamingProfiles,
    ImageConfiguration,
    PtzPresets,
    DeviceManagement,
    ExternalDataSources,
    DeviceTime,
    StorageManagement,
    StorageSelection,
    Schedules,
    RecordingMethod,
    EventCategories,
    IOSettings,
    ActionRules,
    ClientSettings,
    UserSettings,
    ClientStreamingSettings,
    CloudManagement,
    UpgradeFirmware,
    SecureRemoteAccess,
    CloudStorage,
    ServerSettings,
    ServerUpdate,
    ServerDiagnostics,
    Components,
    IncidentReport,
    ScheduledExport,
    Switch,
    LicenseManagement,
    DeviceLicenseStatus,
    LicenseKeys,
    UserPermission,
    Certificates,
    WebPageConfiguration,
    BodyWornRecordingStorage,
    ImageHealth,
    // the client (camera station) update page of ConnectedServices/PribeVoUpdate, beside ServerUpdate
    CameraStationUpdate,
    // the ConnectedServices/HealthMonitoring page
    HealthMonitoring,
    // the servers' connection status page the status bar links to
    ConnectionStatus
}

using Client.Common.Sound;

namespace Client.Application.Settings;

/// <summary>
/// The user settings reported with the usage telemetry: the telemetry names of the settings marked
/// with TelemetrySettingsProperty are the names of these properties.
/// </summary>
public class UsageData
{
    public bool IncludeDemoCamerasInDeviceDiscovery { get; set; }
    public bool UseHostNameWhenPossible { get; set; }
    public bool IsIncludeDbInServerReportEnabled { get; set; }
    public bool IsIncludeScreenshotInServerReportEnabled { get; set; }
    public bool IsOpenServerReportFolderEnabled { get; set; }
    public bool IsOpenCollectDataReportFolderEnabled { get; set; }
    public bool UsePresetCollectDataPath { get; set; }
    public SoundType SelectedSoundType { get; set; }
    public bool ShowSnapshotFolder { get; set; }
    public bool IsAlarmsTaskbarNotificationEnabled { get; set; }
    public bool IsNotificationAreaEnabled { get; set; }
    public bool IsTasksTaskbarNotificationEnabled { get; set; }
    public bool IsDoorStationNotificationWindowEnabled { get; set; }
    public bool IsTreeViewNavigation { get; set; }
    public NavigationItemType NavigationItemType { get; set; }
    public bool ShowBreadcrumbBar { get; set; }
    public int MaxLiveLogEntries { get; set; }
    public int MaxLiveExternalDataEntries { get; set; }
    public bool IsTreeViewNavigationLocked { get; set; }
}

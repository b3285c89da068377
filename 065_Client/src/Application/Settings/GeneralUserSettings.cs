namespace Client.Application.Settings;

using System;
using System.Collections.Generic;
using System.Windows;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Settings;
using Client.Common.Settings.Xml;
using Client.Common.Sound;
using CA.Core.FileSystem;
using Telvonex.Core.DependencyInjection;
using CA.Core.IO;

/// <summary>
/// Global general user settings.
/// </summary>
[SingleInstance]
[System.Xml.Serialization.XmlRoot("General")]
public class GeneralUserSettings : UserSettingsBase, IGeneralUserSettings, IHotkeyPlugin
{
    /// <summary>
    /// The constructor builds the collections and then applies the same defaults that LoadDefault
    /// applies, so a fresh instance is already fully populated before any XML is read into it.
    /// </summary>
    public GeneralUserSettings()
    {
        this.ExpandedGroupsViewFrameIds = new XmlDictionary<Guid, List<int>>();
        this.PinnedFlyouts = new XmlDictionary<Client.Application.Workspace.WorkspaceIdentifier, Client.Common.Flyout.FlyoutId>();
        this.FlyoutWidths = new XmlDictionary<Client.Common.Flyout.FlyoutId, double>();
        // Hotkeys has only a getter, so this is the one place it can be assigned; ResetToDefault
        // then empties and refills the same instance.
        this.Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
        // This calls the private reset, not LoadDefault, so the base class's LoadDefault does not
        // run during construction.
        this.ResetToDefault();
    }

    /// <summary>
    /// Gets the setting schema version.
    /// </summary>
    public override int Version => 2;

    /// <inheritdoc />
    [System.Xml.Serialization.XmlIgnore]
    public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

    /// <summary>
    /// Gets a e-mail address for SMTP test.
    /// </summary>
    [System.Xml.Serialization.XmlElement("SmtpTestMailAddress")]
    public string SmtpTestMailAddress
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether to include demo cameras in device discovery.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IncludeDemoCamerasInDeviceDiscovery")]
    [TelemetrySettingsProperty(nameof(UsageData.IncludeDemoCamerasInDeviceDiscovery), false)]
    public bool IncludeDemoCamerasInDeviceDiscovery
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether hostname is used when possible.
    /// </summary>
    [System.Xml.Serialization.XmlElement("UseHostNameWhenPossible")]
    [TelemetrySettingsProperty(nameof(UsageData.UseHostNameWhenPossible), false)]
    public bool UseHostNameWhenPossible
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets workspace bottom content height.
    /// </summary>
    [System.Xml.Serialization.XmlElement("BottomContentHeight")]
    public XmlGridLength BottomContentHeight
    {
        get => Get<XmlGridLength>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("HotkeysWindowConfiguration")]
    public Client.Configuration.Application.Settings.WindowConfiguration HotkeysWindowConfiguration
    {
        get => Get<Client.Configuration.Application.Settings.WindowConfiguration>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("LastUsedWorkspace")]
    public Client.Application.Workspace.WorkspaceIdentifier LastUsedWorkspace
    {
        get => Get<Client.Application.Workspace.WorkspaceIdentifier>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("IsAcsWorkspacePanelExpanded")]
    public bool IsAcsWorkspacePanelExpanded
    {
        get => Get<bool>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("IsAdmWorkspacePanelExpanded")]
    public bool IsAdmWorkspacePanelExpanded
    {
        get => Get<bool>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("IsUsingCustomStartupWorkspace")]
    public bool IsUsingCustomStartupWorkspace
    {
        get => Get<bool>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("CustomStartupWorkspace")]
    public string CustomStartupWorkspace
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the SQL database is to be included in the server report.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsIncludeDbInServerReportEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsIncludeDbInServerReportEnabled), false)]
    public bool IsIncludeDbInServerReportEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether a screenshot is to be included in the server report.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsIncludeScreenshotInServerReportEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsIncludeScreenshotInServerReportEnabled), false)]
    public bool IsIncludeScreenshotInServerReportEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the server report is to be opened when creation is finished.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsOpenServerReportFolderEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsOpenServerReportFolderEnabled), false)]
    public bool IsOpenServerReportFolderEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the path to where the server report is to be generated.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ServerReportPath")]
    public string ServerReportPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a path to a file dialog for .wcf packages.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ComponentFileDialogPath")]
    public string ComponentFileDialogPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the data collection device path.
    /// </summary>
    [System.Xml.Serialization.XmlElement("CollectDataDevicePath")]
    public string CollectDataDevicePath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the data collection output path.
    /// </summary>
    [System.Xml.Serialization.XmlElement("CollectDataOutputPath")]
    public string CollectDataOutputPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the data collection report is to be opened when creation is finished.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsOpenCollectDataReportFolderEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsOpenCollectDataReportFolderEnabled), false)]
    public bool IsOpenCollectDataReportFolderEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the presed collect data path is to be used.
    /// </summary>
    [System.Xml.Serialization.XmlElement("UsePresetCollectDataPath")]
    [TelemetrySettingsProperty(nameof(UsageData.UsePresetCollectDataPath), false)]
    public bool UsePresetCollectDataPath
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a default user name.
    /// </summary>
    [System.Xml.Serialization.XmlElement("DefaultUserName")]
    public string DefaultUserName
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the path to where a map is located.
    /// </summary>
    [System.Xml.Serialization.XmlElement("MapPath")]
    public string MapPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the path to where the exported logs should be saved.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ExportLogsPath")]
    public string ExportLogsPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the path to where the exported external data should be saved.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ExportExternalDataPath")]
    public string ExportExternalDataPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a path to a file dialog for importing audio notification files.
    /// </summary>
    [System.Xml.Serialization.XmlElement("SoundFilePath")]
    public string SoundFilePath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a sound type used for ringtone from local media.
    /// </summary>
    [System.Xml.Serialization.XmlElement("RingtoneType")]
    [TelemetrySettingsProperty("RingtoneType", SoundType.NoSound)]
    public SoundType RingtoneType
    {
        // The telemetry key here is a string literal rather than nameof(UsageData…), so the
        // compiler does not check it against UsageData. The same applies to
        // ShowConfirmMessageSnapshot and LogPageSize.
        get => Get<SoundType>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a path to a ringtone file from local media.
    /// </summary>
    [System.Xml.Serialization.XmlElement("RingtoneFilePath")]
    public string RingtoneFilePath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a type of the selected sound.
    /// </summary>
    [System.Xml.Serialization.XmlElement("SelectedSoundType")]
    [TelemetrySettingsProperty(nameof(UsageData.SelectedSoundType), SoundType.NoSound)]
    public SoundType SelectedSoundType
    {
        get => Get<SoundType>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a path to a snapshot image.
    /// </summary>
    [System.Xml.Serialization.XmlElement("SnapshotPath")]
    public string SnapshotPath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicatng whether a confirm message for last snapshot activity is to be shown.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ShowConfirmMessageSnapshot")]
    [TelemetrySettingsProperty("ShowConfirmMessageSnapshot", false)]
    public bool ShowConfirmMessageSnapshot
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicatng whether the snapshot folder is to be shown.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ShowSnapshotFolder")]
    [TelemetrySettingsProperty(nameof(UsageData.ShowSnapshotFolder), true)]
    public bool ShowSnapshotFolder
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether alerts notifications in taskbar are enabled.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsAlarmsTaskbarNotificationEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsAlarmsTaskbarNotificationEnabled), true)]
    public bool IsAlarmsTaskbarNotificationEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether notifications in notification area are enabled.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsNotificationAreaEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsNotificationAreaEnabled), true)]
    public bool IsNotificationAreaEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether tasks notifications in taskbar are enabled.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsTasksTaskbarNotificationEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsTasksTaskbarNotificationEnabled), true)]
    public bool IsTasksTaskbarNotificationEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether Door Station notification window is enabled.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsDoorStationNotificationWindowEnabled")]
    [TelemetrySettingsProperty(nameof(UsageData.IsDoorStationNotificationWindowEnabled), true)]
    public bool IsDoorStationNotificationWindowEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the list of entities to "do not show again".
    /// </summary>
    [System.Xml.Serialization.XmlElement("DoNotShowAgainElements")]
    public DoNotShowAgainList DoNotShowAgainElements
    {
        get => Get<DoNotShowAgainList>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the workspace right panel is expanded.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsWorkspacePanelExpanded")]
    public bool IsWorkspacePanelExpanded
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the index of the selected tab in the workspace panel.
    /// </summary>
    [System.Xml.Serialization.XmlElement("SelectedWorkspacePanelTabIndex")]
    public int SelectedWorkspacePanelTabIndex
    {
        // No range check is done on this index, so any int read from the file is kept. Reset puts
        // it back to 0.
        get => Get<int>();
        set => Set(value);
    }
    
    /// <summary>
    /// Gets a width value of the workspace panel.
    /// </summary>
    [System.Xml.Serialization.XmlElement("FlyoutWidth")]
    public double FlyoutWidth
    {
        get => Get<double>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the workspace panel is pinned.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsFlyoutPinned")]
    public bool IsFlyoutPinned
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a dictionary of collection of ids of expanded groups in views views.
    /// </summary>
    /// <summary>
    /// Gets the flyout pinned in each workspace.
    /// </summary>
    [System.Xml.Serialization.XmlElement("PinnedFlyouts")]
    public XmlDictionary<Client.Application.Workspace.WorkspaceIdentifier, Client.Common.Flyout.FlyoutId> PinnedFlyouts
    {
        get => Get<XmlDictionary<Client.Application.Workspace.WorkspaceIdentifier, Client.Common.Flyout.FlyoutId>>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the width of each flyout.
    /// </summary>
    [System.Xml.Serialization.XmlElement("FlyoutWidths")]
    public XmlDictionary<Client.Common.Flyout.FlyoutId, double> FlyoutWidths
    {
        get => Get<XmlDictionary<Client.Common.Flyout.FlyoutId, double>>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("PluginFileDialogPath")]
    public string PluginFileDialogPath
    {
        get => Get<string>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("DeviceExportOutputPath")]
    public string DeviceExportOutputPath
    {
        get => Get<string>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("DeviceExportOpenFolderChecked")]
    public bool DeviceExportOpenFolderChecked
    {
        get => Get<bool>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("DeviceImportedSelectDevicesChecked")]
    public bool DeviceImportedSelectDevicesChecked
    {
        get => Get<bool>();
        set => Set(value);
    }

    [System.Xml.Serialization.XmlElement("ExpandedGroupsViewFrameIds")]
    public XmlDictionary<Guid, List<int>> ExpandedGroupsViewFrameIds
    {
        // The groups are kept in an XmlDictionary and not a plain Dictionary, because
        // XmlSerializer cannot write members that implement IDictionary.
        get => Get<XmlDictionary<Guid, List<int>>>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the navigation panel tree view is to be used.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsTreeViewNavigation")]
    [TelemetrySettingsProperty(nameof(UsageData.IsTreeViewNavigation), true)]
    public bool IsTreeViewNavigation
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating selected navigation item type.
    /// </summary>
    [System.Xml.Serialization.XmlElement("NavigationItemType")]
    [TelemetrySettingsProperty(nameof(UsageData.NavigationItemType), NavigationItemType.ViewsAndCamerasAndDashboards)]
    public NavigationItemType NavigationItemType
    {
        get => Get<NavigationItemType>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the breadcrumb navigation bar is to be shown.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ShowBreadcrumbBar")]
    [TelemetrySettingsProperty(nameof(UsageData.ShowBreadcrumbBar), true)]
    public bool ShowBreadcrumbBar
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the users has confirmed firmware update step.
    /// </summary>
    [System.Xml.Serialization.XmlElement("UserHasConfirmedFirmwareUpdateStep")]
    public bool UserHasConfirmedFirmwareUpdateStep
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the page size for the logs tab.
    /// </summary>
    [System.Xml.Serialization.XmlElement("LogPageSize")]
    [TelemetrySettingsProperty("LogPageSize", 3000)]
    public int LogPageSize
    {
        get => this.Get<int>();
        set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating the maximum of log entries to be used for the live log.
    /// </summary>
    [System.Xml.Serialization.XmlElement("MaxLiveLogEntries")]
    [TelemetrySettingsProperty(nameof(UsageData.MaxLiveLogEntries), 3000)]
    public int MaxLiveLogEntries
    {
        get => this.Get<int>();
        set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating the maximum of log entries to be used for the live external data.
    /// </summary>
    [System.Xml.Serialization.XmlElement("MaxLiveExternalDataEntries")]
    [TelemetrySettingsProperty(nameof(UsageData.MaxLiveExternalDataEntries), 3000)]
    public int MaxLiveExternalDataEntries
    {
        get => this.Get<int>();
        set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether mouse move is forced.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool IsMouseMoveForced
    {
        // This is excluded from the XML, so it is never restored from the file. A new instance
        // starts false, and only the joystick hotkey or code at runtime changes it.
        get => this.Get<bool>();
        set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the navigation panel tree view is to be disabled.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsTreeViewNavigationLocked")]
    [TelemetrySettingsProperty(nameof(UsageData.IsTreeViewNavigationLocked), true)]
    public bool IsTreeViewNavigationLocked
    {
        get => this.Get<bool>();
        set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating the selected configuration server id.
    /// </summary>
    [System.Xml.Serialization.XmlElement("SelectedConfigurationServerId")]
    public Guid SelectedConfigurationServerId
    {
        get => this.Get<Guid>();
        set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether smart search is enabled.
    /// </summary>
    [System.Xml.Serialization.XmlElement("IsSmartSearchEnabled")]
    public bool IsSmartSearchEnabled
    {
        get => this.Get<bool>();
        set => this.Set(value);
    }

    /// <summary>
    /// Loads default settings.
    /// </summary>
    public override void LoadDefault()
    {
        // The base defaults are applied first, so any value this class also sets in ResetToDefault
        // overrides what the base wrote.
        base.LoadDefault();
        this.ResetToDefault();
    }
    
    private void ResetToDefault()
    {
        this.ExpandedGroupsViewFrameIds.Clear();
        this.PinnedFlyouts.Clear();
        this.FlyoutWidths.Clear();
        this.DeviceExportOpenFolderChecked = false;
        this.DeviceImportedSelectDevicesChecked = false;

        // With a null value, XmlSerializer writes no SmtpTestMailAddress element when saving.
        this.SmtpTestMailAddress = null;

        this.IncludeDemoCamerasInDeviceDiscovery = false;
        this.UseHostNameWhenPossible = false;
        
        this.IsWorkspacePanelExpanded = false;

        this.IsIncludeDbInServerReportEnabled = false;
        this.IsIncludeScreenshotInServerReportEnabled = false;
        this.IsOpenServerReportFolderEnabled = false;

        this.IsOpenCollectDataReportFolderEnabled = false;
        this.UsePresetCollectDataPath = false;

        this.RingtoneType = SoundType.NoSound;

        this.ShowConfirmMessageSnapshot = false;

        this.IsFlyoutPinned = false;
        // The GridLength is stored through a conversion to XmlGridLength. GridLength built from a
        // single number is an absolute pixel height, so the default bottom content is 170 pixels
        // tall.
        this.BottomContentHeight = new GridLength(170);
        
        // Each known folder is looked up once and shared by several paths. Reports, exports, the
        // component dialog and collected data go to Documents, sounds to Music, and snapshots and
        // maps to Pictures.
        var myDocumentsPath = PathUtilities.GetMyDocumentsPath();
        var myMusicPath = PathUtilities.GetMyMusicPath();
        var myPicturesPath = PathUtilities.GetMyPicturesPath();

        this.ServerReportPath = myDocumentsPath;
        this.ComponentFileDialogPath = myDocumentsPath;
        this.PluginFileDialogPath = myDocumentsPath;
        this.DeviceExportOutputPath = myDocumentsPath;
        // The device path is the only path here with no folder default. It starts as an empty
        // string, not null.
        this.CollectDataDevicePath = string.Empty;
        this.CollectDataOutputPath = myDocumentsPath;
        this.ExportLogsPath = myDocumentsPath;
        this.ExportExternalDataPath = myDocumentsPath;
        this.SoundFilePath = myMusicPath;
        this.RingtoneFilePath = myMusicPath;
        this.SnapshotPath = myPicturesPath;
        this.MapPath = myPicturesPath;

        this.SelectedSoundType = SoundType.NoSound;

        // Each default in this method matches the default argument of that property's
        // TelemetrySettingsProperty attribute, for example true here and on the attributes. Change
        // the two together.
        this.IsAlarmsTaskbarNotificationEnabled = true;
        this.IsNotificationAreaEnabled = true;
        this.IsTasksTaskbarNotificationEnabled = true;
        this.IsDoorStationNotificationWindowEnabled = true;

        this.ShowSnapshotFolder = true;

        this.DoNotShowAgainElements = new DoNotShowAgainList();

        this.DefaultUserName = "root";
        this.SelectedWorkspacePanelTabIndex = 0;
        this.IsTreeViewNavigation = true;
        this.NavigationItemType = NavigationItemType.ViewsAndCamerasAndDashboards;
        this.ShowBreadcrumbBar = true;

        this.IsMouseMoveForced = false;

        this.FlyoutWidth = 350;

        // All three limits start at 3000, the same value their telemetry attributes declare.
        this.LogPageSize = 3000;
        this.MaxLiveLogEntries = 3000;
        this.MaxLiveExternalDataEntries = 3000;

        // The property is a Guid, so it only accepts ServerId.Empty because that value converts to
        // Guid.
        this.SelectedConfigurationServerId = Telvonex.ClientCommunication.Servers.ServerId.Empty;

        this.IsTreeViewNavigationLocked = true;

        this.IsSmartSearchEnabled = true;

        this.Hotkeys.Clear();
        
        // The hotkey argument is ignored, and the handler always returns true. Each press flips
        // IsTreeViewNavigation, which is saved with the other settings.
        this.Hotkeys.Add(
            HotkeyName.SwitchNavigationMode,
            o =>
            {
                this.IsTreeViewNavigation = !this.IsTreeViewNavigation;
                return true;
            });
        
        this.Hotkeys.Add(
            HotkeyName.JoystickMovementToggle,
            o =>
            {
                // Because IsMouseMoveForced is not serialized, this toggle lasts only for the
                // current session. The navigation mode toggle above is stored in the saved
                // settings.
                this.IsMouseMoveForced = !this.IsMouseMoveForced;
                return true;
            });
    }
}

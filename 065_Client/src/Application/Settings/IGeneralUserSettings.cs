using Client.Common.Settings.Xml;
using Client.Common.Sound;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Client.Application.Settings
{
    /// <summary>
    /// General user settings that are kept between sessions and raise PropertyChanged when they
    /// change.
    /// </summary>
    public interface IGeneralUserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Includes demo cameras in the results of device discovery.
        /// </summary>
        bool IncludeDemoCamerasInDeviceDiscovery { get; set; }
        /// <summary>
        /// Shows host names instead of addresses where one is known.
        /// </summary>
        bool UseHostNameWhenPossible { get; set; }
        string SmtpTestMailAddress { get; set; }
        /// <summary>
        /// Height of the bottom content area, stored as an XML-serializable grid length.
        /// </summary>
        XmlGridLength BottomContentHeight { get; set; }
        Client.Configuration.Application.Settings.WindowConfiguration HotkeysWindowConfiguration { get; set; }
        Client.Application.Workspace.WorkspaceIdentifier LastUsedWorkspace { get; set; }
        bool IsAcsWorkspacePanelExpanded { get; set; }
        bool IsAdmWorkspacePanelExpanded { get; set; }
        bool IsUsingCustomStartupWorkspace { get; set; }
        string CustomStartupWorkspace { get; set; }
        bool IsIncludeDbInServerReportEnabled { get; set; }
        bool IsIncludeScreenshotInServerReportEnabled { get; set; }
        bool IsOpenServerReportFolderEnabled { get; set; }
        /// <summary>
        /// Folder that server reports are written to.
        /// </summary>
        string ServerReportPath { get; set; }
        string ComponentFileDialogPath { get; set; }
        string CollectDataDevicePath { get; set; }
        string CollectDataOutputPath { get; set; }
        bool IsOpenCollectDataReportFolderEnabled { get; set; }
        /// <summary>
        /// When true, the collect-data output goes to the preset path instead of a path chosen by
        /// the user.
        /// </summary>
        bool UsePresetCollectDataPath { get; set; }
        string DefaultUserName { get; set; }
        string MapPath { get; set; }
        string ExportLogsPath { get; set; }
        string ExportExternalDataPath { get; set; }

        /* Custom Sounds */
        string SoundFilePath { get; set; }
        /// <summary>
        /// Which kind of sound is played, which decides whether SoundFilePath is used.
        /// </summary>
        SoundType SelectedSoundType { get; set; }
        string RingtoneFilePath { get; set; }
        /// <summary>
        /// Which kind of ringtone is played, which decides whether RingtoneFilePath is used.
        /// </summary>
        SoundType RingtoneType { get; set; }

        string SnapshotPath { get; set; }

        /// <summary>
        /// Asks for confirmation after a snapshot is taken.
        /// </summary>
        bool ShowConfirmMessageSnapshot { get; set; }

        /// <summary>
        /// Opens the snapshot folder after a snapshot is taken.
        /// </summary>
        bool ShowSnapshotFolder { get; set; }

        /* Taskbar Notifications */
        bool IsAlarmsTaskbarNotificationEnabled { get; set; }
        /// <summary>
        /// Turns the notification area on or off.
        /// </summary>
        bool IsNotificationAreaEnabled { get; set; }
        bool IsTasksTaskbarNotificationEnabled { get; set; }

        /* Notifications */
        bool IsDoorStationNotificationWindowEnabled { get; set; }

        /* Notifications to Show Again */
        DoNotShowAgainList DoNotShowAgainElements { get; set; }

        /* Widgets */
        bool IsWorkspacePanelExpanded { get; set; }
        /// <summary>
        /// Index of the selected tab in the workspace panel, starting at zero.
        /// </summary>
        int SelectedWorkspacePanelTabIndex { get; set; }
        /// <summary>
        /// Width of the flyout in WPF device-independent units.
        /// </summary>
        double FlyoutWidth { get; set; }
        bool IsFlyoutPinned { get; set; }

        /// <summary>
        /// For each view frame key, the ids of the groups that are expanded, so the tree opens in
        /// the same state.
        /// </summary>
        XmlDictionary<Guid, List<int>> ExpandedGroupsViewFrameIds { get; set; }

        /// <summary>
        /// When true, navigation uses a tree view.
        /// </summary>
        bool IsTreeViewNavigation { get; set; }

        bool ShowBreadcrumbBar { get; set; }

        /// <summary>
        /// Number of log entries shown on one page.
        /// </summary>
        int LogPageSize { get; set; }

        /// <summary>
        /// Upper limit on live log entries kept in memory.
        /// </summary>
        int MaxLiveLogEntries { get; set; }

        /// <summary>
        /// Upper limit on live external data entries kept in memory.
        /// </summary>
        int MaxLiveExternalDataEntries { get; set; }

        bool IsMouseMoveForced { get; set; }

        /// <summary>
        /// Stops the user from changing the navigation mode.
        /// </summary>
        bool IsTreeViewNavigationLocked { get; set; }

        /// <summary>
        /// Which kinds of items the navigation lists.
        /// </summary>
        NavigationItemType NavigationItemType { get; set; }

        /// <summary>
        /// The server chosen for configuration.
        /// </summary>
        Guid SelectedConfigurationServerId { get; set; }

        bool IsSmartSearchEnabled { get; set; }

        /// <summary>
        /// Records that the user has confirmed the firmware update step.
        /// </summary>
        bool UserHasConfirmedFirmwareUpdateStep { get; set; }

        XmlDictionary<Client.Application.Workspace.WorkspaceIdentifier, Client.Common.Flyout.FlyoutId> PinnedFlyouts { get; set; }

        XmlDictionary<Client.Common.Flyout.FlyoutId, double> FlyoutWidths { get; set; }

        string PluginFileDialogPath { get; set; }

        string DeviceExportOutputPath { get; set; }

        bool DeviceExportOpenFolderChecked { get; set; }

        bool DeviceImportedSelectDevicesChecked { get; set; }
    }

    /// <summary>
    /// Kinds of items the navigation can list, where the first value shows all three.
    /// </summary>
    public enum NavigationItemType
    {
        ViewsAndCamerasAndDashboards,
        Views,
        Cameras,
        Dashboards
    }
}

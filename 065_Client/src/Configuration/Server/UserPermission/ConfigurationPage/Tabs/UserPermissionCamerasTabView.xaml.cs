/*
 * Code-behind for the cameras permission tab, which loads its XAML-defined content and exposes a
 * static settings object for the view. The settings come from DialogSettingsFactory for this view
 * type, with CreateColumnSettings passed as the builder for eight named camera columns and their
 * default widths.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    /// <summary>
    /// Interaction logic for UserPermissionCamerasTabView.xaml.
    /// </summary>
    public partial class UserPermissionCamerasTabView : UserControl
    {
        /// <summary>
        /// View settings.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<UserPermissionCamerasTabView>(CreateColumnSettings);

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPermissionCamerasTabView"/> class.
        /// </summary>
        public UserPermissionCamerasTabView()
        {
            // Loads the XAML-defined content; named elements from the markup cannot be used before
            // this runs.
            this.InitializeComponent();
        }

        /// <summary>
        /// Builder handed to DialogSettingsFactory.Acquire; it pairs each camera column key with a
        /// default width from DefaultColumnWidths.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var columnSettings = new DialogSettings();
            // Keys are plain strings, so a misspelled key is not caught at compile time.
            columnSettings.Register("CameraName", DefaultColumnWidths.CameraName);
            columnSettings.Register("CameraAccess", DefaultColumnWidths.CameraAccessPrivilege);
            columnSettings.Register("CameraVideo", DefaultColumnWidths.CameraVideoPrivilege);
            columnSettings.Register("CameraAudioListen", DefaultColumnWidths.CameraAudioListenPrivilege);
            columnSettings.Register("CameraAudioSpeak", DefaultColumnWidths.CameraAudioSpeakPrivilege);
            columnSettings.Register("CameraManualRecording", DefaultColumnWidths.CameraManualRecordingPrivilege);
            columnSettings.Register("CameraMechanicalPtz", DefaultColumnWidths.CameraMechanicalPtzPrivilege);
            columnSettings.Register("CameraPtzPriority", DefaultColumnWidths.CameraPtzPriorityPrivilege);

            // A new instance is built on each call; the static Settings property holds whatever
            // Acquire returned.
            return columnSettings;
        }
    }
}

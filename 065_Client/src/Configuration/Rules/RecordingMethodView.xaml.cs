/*
 * Code-behind for the recording-method editor. It adds a shared dialog-settings object that
 * describes the view's grid columns.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Rules
{
    /// <summary>An editor view for managing camera recording methods.</summary>
    public partial class RecordingMethodView
    {
        /// <summary>Initializes a new instance of the <see cref="RecordingMethodView" /> class.</summary>
        public RecordingMethodView() => InitializeComponent();

        /// <summary>Gets the settings.</summary>
        /// <value>The settings.</value>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<RecordingMethodView>(GetColumnSettings);

        /// <summary>
        /// Builds the column table, giving each column a key, a default width from
        /// DefaultColumnWidths and a flag. Address, Model, Manufacturer, MacAddress and
        /// MotionDetectionType pass false; the other twelve pass true.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            // The string keys must match the column names the view and any saved settings use, so
            // renaming one separates it from its stored width.
            settings.Register("Name", DefaultColumnWidths.CameraName, true);
            settings.Register("Address", DefaultColumnWidths.DeviceAddress, false);
            settings.Register("Continuous", DefaultColumnWidths.Continuous, true);
            settings.Register("MotionDetection", DefaultColumnWidths.MotionDetection, true);
            settings.Register("ObjectDetection", DefaultColumnWidths.ObjectDetection, true);
            settings.Register("Manual", DefaultColumnWidths.Manual, true);
            settings.Register("MobileNotification", DefaultColumnWidths.MobileNotification, true);
            settings.Register("RaiseAlarm", DefaultColumnWidths.RaiseAlarm, true);
            settings.Register("Model", DefaultColumnWidths.DeviceModel, false);
            settings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer, false);
            settings.Register("Server", DefaultColumnWidths.ServerName, true);
            settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, false);
            settings.Register("MotionProfile", DefaultColumnWidths.MotionProfile, true);
            settings.Register("ContinuousProfile", DefaultColumnWidths.ContinuousProfile, true);
            settings.Register("ObjectDetectionProfile", DefaultColumnWidths.ObjectDetectionProfile, true);
            settings.Register("ManualProfile", DefaultColumnWidths.ManualProfile, true);
            settings.Register("MotionDetectionType", DefaultColumnWidths.MotionDetectionType, false);
            return settings;
        }
    }
}

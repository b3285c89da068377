/*
 * Hosts the scheduled export view and supplies its dialog settings, built by registering six
 * columns with default widths through a callback handed to DialogSettingsFactory.Acquire.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.ScheduledExport
{
    /// <summary>
    /// Interaction logic for ScheduledExportView.xaml
    /// </summary>
    public partial class ScheduledExportView : UserControl
    {
        /// <summary>
        /// CameraList settings.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ScheduledExportView>(GetColumnSettings);

        public ScheduledExportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passed to DialogSettingsFactory.Acquire as the source of the default settings; each call
        /// returns a new DialogSettings instance.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            // Each key pairs a column name with its default width from DefaultColumnWidths.
            settings.Register("Name", DefaultColumnWidths.CameraName);
            settings.Register("Address", DefaultColumnWidths.DeviceAddress);
            settings.Register("Model", DefaultColumnWidths.DeviceModel);
            settings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer);
            settings.Register("Channel", DefaultColumnWidths.Channel);
            settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress);

            return settings;
        }
    }
}

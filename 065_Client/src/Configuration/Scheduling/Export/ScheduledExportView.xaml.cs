/*
 * Code-behind for a user control whose static Settings hold the dialog settings for six device
 * columns, each registered with its default width.
 */
namespace Client.Configuration.Scheduling.Export
{
    using System.Windows.Controls;

    using Client.Configuration.Application.Settings.DialogConfiguration;

    /// <summary>
    /// Interaction logic for ScheduledExportView.xaml
    /// </summary>
    public partial class ScheduledExportView : UserControl
    {
        /// <summary>
        /// The column settings are built once, through GetColumnSettings passed to
        /// DialogSettingsFactory.Acquire, when the type is first initialised.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ScheduledExportView>(GetColumnSettings);

        public ScheduledExportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each Register call pairs a column key with its default width.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();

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

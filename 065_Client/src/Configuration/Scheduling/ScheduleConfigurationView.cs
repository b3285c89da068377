/*
 * Code-behind for the schedule list view. It builds the view and holds per-view dialog settings;
 * the factory gets those settings from a callback that registers the two column widths.
 */
namespace Client.Configuration.Scheduling
{
    using Client.Configuration.Application.Settings.DialogConfiguration;

    /// <summary>
    /// Interaction logic for ScheduleConfigurationView.xaml
    /// </summary>
    public partial class ScheduleConfigurationView
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ScheduleConfigurationView>(GetColumnSettings);

        public ScheduleConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Registers the Name and InUse columns with their default widths, passing resizeLast: true
        /// for each.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Name", DefaultColumnWidths.ScheduleName, resizeLast: true);
            settings.Register("InUse", DefaultColumnWidths.ScheduleInUse, resizeLast: true);
            return settings;
        }
    }
}

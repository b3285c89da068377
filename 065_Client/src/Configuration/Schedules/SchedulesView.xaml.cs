/*
 * User control for the schedules list. Its column settings are held in a static property,
 * requested from a settings factory with this view's type as the generic argument and
 * GetColumnSettings passed as the source of defaults.
 */
using System.Windows.Controls;

namespace Client.Configuration.Schedules
{
    public partial class SchedulesView : UserControl
    {
        #region Initialization

        public SchedulesView()
        {
            InitializeComponent();
        }

        #endregion

        #region Static Properties 

        public static Configuration.Application.Settings.DialogConfiguration.IDialogSettings Settings { get; } =
            Configuration.Application.Settings.DialogConfiguration.DialogSettingsFactory.Acquire<SchedulesView>(GetColumnSettings);

        #endregion


        #region Helper Methods

        /// <summary>
        /// Registers four columns, Name, Type, InUse and Overrides, in that order, each with its
        /// own default width constant and the same true flag.
        /// </summary>
        private static Configuration.Application.Settings.DialogConfiguration.DialogSettings GetColumnSettings()
        {
            var settings = new Configuration.Application.Settings.DialogConfiguration.DialogSettings();
            settings.Register("Name", Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.ScheduleName, true);
            settings.Register("Type", Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.ScheduleTimeSlotType, true);
            settings.Register("InUse", Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.ScheduleInUse, true);
            settings.Register("Overrides", Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.ScheduleOverrides, true);
            return settings;
        }

        #endregion

    }
}

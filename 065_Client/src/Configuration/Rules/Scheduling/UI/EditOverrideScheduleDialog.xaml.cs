/*
 * Edits an override schedule's daily timeslots through a DayScheduledTimeslots control: on load it
 * paints each existing timeslot, and on OK it replaces Schedule with a new model built from the
 * control's selected runs.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;

namespace Client.Configuration.Rules.Scheduling.UI
{
    /// <summary>
    /// Interaction logic for EditOverrideScheduleDialog.xaml
    /// </summary>
    public partial class EditOverrideScheduleDialog
    {
        /// <summary>
        /// Registered under the name Schedule, which is the name bindings must use.
        /// </summary>
        public static readonly DependencyProperty BindingScheduleEditorProperty =
            DependencyProperty.Register("Schedule", typeof (OverrideScheduleModel), typeof (EditOverrideScheduleDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="EditOverrideScheduleDialog"/> class.
        /// </summary>
        public EditOverrideScheduleDialog()
        {
            InitializeComponent();
        }

        public OverrideScheduleModel Schedule
        {
            get { return (OverrideScheduleModel) GetValue(BindingScheduleEditorProperty); }
            set { SetValue(BindingScheduleEditorProperty, value); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Schedule != null)
            {
                foreach (TimeslotDailyModel slot in Schedule.Timeslots)
                {
                    ScheduleTimeslots.FillTimeslot(slot);
                }
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (Schedule != null)
            {
                // The bound model is replaced rather than edited, so the caller reads the result
                // from Schedule after the dialog closes; nothing is built when Schedule was null.
                Schedule = new OverrideScheduleModel(null, null, ServerId.Empty);

                foreach (TimeslotModel timeslot in ScheduleTimeslots.RetrieveTimeslots())
                {
                    // Each merged run becomes a daily slot; the weekday that RetrieveTimeslots
                    // assigns is dropped.
                    var slot = new TimeslotDailyModel(null, null, ServerId.Empty, timeslot.Hour, timeslot.Minute, timeslot.Second, timeslot.Duration);
                    Schedule.Timeslots.Add(slot);
                }
            }

            // When the window was shown with ShowDialog, setting this closes it and reports
            // success to the caller.
            DialogResult = true;
        }
    }
}

/*
 * Window that hosts the schedule exception dialog and only initializes its components.
 */
namespace Client.Configuration.Scheduling.ScheduleExceptions
{
    using Client.Common.RenderWindow;

    public partial class ScheduleExceptionsDialog : ChromeWindow
    {
        public ScheduleExceptionsDialog()
        {
            this.InitializeComponent();
        }
    }
}

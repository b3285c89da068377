/*
 * Code-behind for a user control that only builds its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.Schedules
{
    public partial class ScheduleDetailView : UserControl
    {
        public ScheduleDetailView()
        {
            InitializeComponent();
        }
    }
}

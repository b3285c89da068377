/*
 * Code-behind for a WPF user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Configuration.Schedules
{
    public partial class TimeSlotView : UserControl
    {
        public TimeSlotView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the time range picker window, which only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Client.Common.RenderWindow;

namespace Client.Configuration.Schedules
{
    public partial class TimeRangePickerDialog : ChromeWindow
    {
        public TimeRangePickerDialog()
        {
            InitializeComponent();
        }
    }
}

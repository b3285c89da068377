/*
 * Code-behind that only loads the Grid content defined in XAML for the alarm counter.
 */
using System.Windows.Controls;

namespace Client.Application.Alarms
{
    public partial class AlarmCounterControl : Grid
    {
        public AlarmCounterControl()
        {
            InitializeComponent();
        }
    }
}

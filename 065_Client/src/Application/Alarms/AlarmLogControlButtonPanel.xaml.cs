/*
 * Code-behind that only loads the StackPanel content defined in XAML for the alarm log buttons.
 */
using System.Windows.Controls;

namespace Client.Application.Alarms
{
    public partial class AlarmLogControlButtonPanel : StackPanel
    {
        public AlarmLogControlButtonPanel()
        {
            InitializeComponent();
        }
    }
}

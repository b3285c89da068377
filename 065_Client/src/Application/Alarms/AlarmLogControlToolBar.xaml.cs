using System.Windows.Controls;

namespace Client.Application.Alarms
{
    /// <summary>
    /// Interaction logic for AlarmLogControlToolBar.xaml
    /// </summary>
    public partial class AlarmLogControlToolBar : ToolBar
    {
        /// <summary>
        /// Toolbar for the alarm log; its content comes entirely from the XAML.
        /// </summary>
        public AlarmLogControlToolBar()
        {
            InitializeComponent();
        }
    }
}

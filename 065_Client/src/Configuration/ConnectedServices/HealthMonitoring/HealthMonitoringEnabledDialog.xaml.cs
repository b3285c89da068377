/*
 * Code-behind for a ChromeWindow dialog. Its constructor only loads the content declared in the
 * matching XAML.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.ConnectedServices.HealthMonitoring
{
    /// <summary>
    /// Interaction logic for HealthMonitoringEnabledDialog.xaml
    /// </summary>
    public partial class HealthMonitoringEnabledDialog : ChromeWindow
    {
        public HealthMonitoringEnabledDialog()
        {
            InitializeComponent();
        }
    }
}

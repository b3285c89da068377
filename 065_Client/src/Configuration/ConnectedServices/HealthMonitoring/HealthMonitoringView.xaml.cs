using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.HealthMonitoring
{
    /// <summary>
    /// User control for health monitoring view.
    /// </summary>
    public partial class HealthMonitoringView : UserControl
    {
        /// <summary>
        /// HealthMonitoringView constructor.
        /// </summary>
        public HealthMonitoringView()
        {
            // Holds the information text and terms-of-use checkbox defined in the XAML.
            InitializeComponent();
        }
    }
}

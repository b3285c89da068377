/*
 * Code-behind for a WPF user control whose only work is loading its XAML-defined content through
 * InitializeComponent.
 */
namespace Client.Configuration.Server.IncidentReport
{
    using System.Windows.Controls;

    /// <summary>Interaction logic for IncidentReportConfigurationView.xaml</summary>
    public partial class IncidentReportConfigurationView : UserControl
    {
        public IncidentReportConfigurationView()
        {
            InitializeComponent();
        }
    }
}

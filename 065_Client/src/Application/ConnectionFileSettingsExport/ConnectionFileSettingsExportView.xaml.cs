/*
 * Code-behind for the export view control; the constructor only loads its XAML markup.
 */
namespace Client.Application.ConnectionFileSettingsExport
{
    public partial class ConnectionFileSettingsExportView : System.Windows.Controls.UserControl
    {
        public ConnectionFileSettingsExportView()
        {
            InitializeComponent();
        }
    }
}

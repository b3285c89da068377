/*
 * Code-behind for the export view user control, which only loads its XAML.
 */
namespace Client.Application.BodyWornSettingsExport
{
    public partial class BodyWornSettingsExportView : System.Windows.Controls.UserControl
    {
        public BodyWornSettingsExportView() => InitializeComponent();
    }
}

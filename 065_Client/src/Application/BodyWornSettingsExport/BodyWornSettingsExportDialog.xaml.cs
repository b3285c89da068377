/*
 * Code-behind for the export dialog window; its constructor only loads the window's XAML.
 */
using Client.Common.RenderWindow;

namespace Client.Application.BodyWornSettingsExport
{
    public partial class BodyWornSettingsExportDialog : ChromeWindow
    {
        public BodyWornSettingsExportDialog()
        {
            InitializeComponent();
        }
    }
}

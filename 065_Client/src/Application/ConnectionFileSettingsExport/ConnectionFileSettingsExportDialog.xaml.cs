/*
 * Code-behind for the export dialog window; the constructor only loads its XAML-defined content.
 */
using Client.Common.RenderWindow;
using System.Windows;

namespace Client.Application.ConnectionFileSettingsExport
{
    public partial class ConnectionFileSettingsExportDialog : ChromeWindow
    {
        public ConnectionFileSettingsExportDialog()
        {
            InitializeComponent();
        }
    }
}

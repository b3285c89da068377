/*
 * Code-behind for the system report dialog window; it only loads its XAML markup.
 */
using Client.Common.RenderWindow;

namespace Client.Application.DiagnosticsReport.Private.UI
{
    public partial class SystemReportDialog : ChromeWindow
    {
        public SystemReportDialog()
        {
            this.InitializeComponent();
        }
    }
}

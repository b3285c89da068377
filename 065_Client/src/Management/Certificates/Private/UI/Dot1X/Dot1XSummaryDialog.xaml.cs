/*
 * Code-behind that only loads the XAML for the Dot1X summary ChromeWindow.
 */
using System.Windows;

using Client.Common.RenderWindow;

namespace Client.Management.Certificates.Private.UI.Dot1X
{
    public partial class Dot1XSummaryDialog : ChromeWindow
    {
        public Dot1XSummaryDialog()
        {
            InitializeComponent();
        }
    }
}

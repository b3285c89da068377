/*
 * Code-behind for the export results dialog; it only loads its XAML.
 */
using Client.Common.RenderWindow;
using System.Windows.Controls;

namespace Client.Application.Jobs.Private.Results.ExportResults
{
    public partial class ExportResultsWindow : ChromeWindow
    {
        public ExportResultsWindow()
        {
            InitializeComponent();
        }
    }
}

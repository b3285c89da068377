/*
 * Code-behind for the dialog window. Once the window has loaded, it hands itself to
 * WindowHelper.SetupResizing.
 */
using Telvonex.UI;
using Client.Common.RenderWindow;
using System.Windows;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public partial class InvalidResultsDialog : ChromeWindow
    {
        public InvalidResultsDialog()
        {
            InitializeComponent();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }
    }
}

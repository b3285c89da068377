/*
 * Code-behind for a window whose only logic is sizing: once loaded, it fits its width and height
 * to its content.
 */
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Interaction logic for SwitchFromHostnameToIpDialog.xaml
    /// </summary>
    public partial class SwitchFromHostnameToIpDialog : ChromeWindow
    {
        public SwitchFromHostnameToIpDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}

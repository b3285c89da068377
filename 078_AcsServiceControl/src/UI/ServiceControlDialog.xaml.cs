/*
 * Code-behind for the service control dialog. It sets the save button caption from localized
 * resources and, once loaded, caps the window at three quarters of the primary screen height, so
 * 1080 pixels becomes 810, before enabling resizing.
 */
using System.Windows;
using Telvonex.UI;

namespace AcsServiceControl.UI
{
    /// <summary>
    /// Interaction logic for ServiceControlDialog.xaml
    /// </summary>
    public partial class ServiceControlDialog
    {
        public ServiceControlDialog()
        {
            InitializeComponent();

            this.SaveShieldButton.Content = Properties.Resources.ServiceControlDialog_Save;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MaxHeight = SystemParameters.PrimaryScreenHeight * 0.75;

            WindowHelper.SetupResizing(this);
        }
    }
}

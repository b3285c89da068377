/*
 * Code-behind for the service control window. After the XAML components load, it sets the save
 * button's text from this assembly's resources. When the window has loaded, it enables resizing
 * through WindowHelper.
 */
namespace AcmAdmin.UI
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Telvonex.UI;

    /// <summary>
    /// Interaction logic for ServiceControlDialog.xaml
    /// </summary>
    public partial class ServiceControlDialog : Window
    {
        public ServiceControlDialog()
        {
            this.InitializeComponent();
            this.SaveShieldButton.Content = Properties.Resources.ServiceControlDialog_Save;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }
    }
}

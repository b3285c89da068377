/*
 * Code-behind for the add-user window. It builds the XAML-defined content and, once the window has
 * loaded, passes itself to WindowHelper.SetupResizing.
 */
using System.Windows;
using Telvonex.UI;
using Client.Common.RenderWindow;

namespace Client.Configuration.Server.UserPermission.Private.Add
{
    /// <summary>
    /// Interaction logic for AddUserDialog.xaml
    /// </summary>
    public partial class AddUserDialog : ChromeWindow
    {
        public AddUserDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }
    }
}

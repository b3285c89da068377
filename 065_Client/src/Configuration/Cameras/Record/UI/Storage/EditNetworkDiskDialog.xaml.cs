using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    /// <summary>
    /// Asks for a network share and its credentials; EditNetworkDiskViewModel is its DataContext.
    /// </summary>
    public partial class EditNetworkDiskDialog : ChromeWindow
    {
        public EditNetworkDiskDialog()
        {
            InitializeComponent();
        }

        // A PasswordBox does not bind; its text goes to the view model as it is typed.
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is EditNetworkDiskViewModel viewModel)
            {
                viewModel.Password = PasswordBox.Password;
            }
        }
    }
}

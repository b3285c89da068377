using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Storage.Management.UI;

public partial class NetworkDiskCredentialsDialog : ChromeWindow
{
    /// <summary>
    /// The layout and bindings come from the matching XAML file.
    /// </summary>
    public NetworkDiskCredentialsDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands the typed password to the view model, which tests the share with it (a user name needs a password);
    /// it is kept nowhere else.
    /// </summary>
    private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
    {
        if (DataContext is NetworkDiskCredentialsViewModel viewModel)
        {
            viewModel.Password = PasswordBox.Password;
        }
    }
}

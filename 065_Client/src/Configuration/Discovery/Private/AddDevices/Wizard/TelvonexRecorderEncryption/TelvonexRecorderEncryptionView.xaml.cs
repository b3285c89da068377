using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderEncryption;

public partial class TelvonexRecorderEncryptionView
{
    /// <summary>
    /// Loads the markup defined in XAML.
    /// </summary>
    public TelvonexRecorderEncryptionView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands each typed password to the view model; it is kept nowhere else.
    /// </summary>
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext is not TelvonexRecorderEncryptionViewModel viewModel)
        {
            return;
        }

        var password = ((PasswordBox)sender).Password;
        if (sender == currentPasswordBox)
        {
            viewModel.CurrentPassword = password;
        }
        else if (sender == newPasswordBox)
        {
            viewModel.NewPassword = password;
        }
        else
        {
            viewModel.ConfirmPassword = password;
        }
    }
}

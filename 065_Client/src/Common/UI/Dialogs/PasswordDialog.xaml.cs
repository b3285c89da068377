using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Common.UI.Dialogs;

public partial class PasswordDialog : ChromeWindow
{
    public PasswordDialog()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Hands the typed passphrase to the view model; it is kept nowhere else.
    /// </summary>
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext is PasswordDialogViewModel viewModel)
        {
            viewModel.Password = PasswordBox.Password;
        }
    }

    private void OnConfirmPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext is PasswordDialogViewModel viewModel)
        {
            viewModel.ConfirmPassword = ConfirmBox.Password;
        }
    }
}

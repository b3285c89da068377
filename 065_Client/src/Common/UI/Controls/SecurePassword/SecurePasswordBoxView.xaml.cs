using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.SecurePassword;

public partial class SecurePasswordBoxView : UserControl
{
    public SecurePasswordBoxView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hands the typed password to the view model, in place of the dummy one (the dialogs send a password only when
    /// no dummy is shown); it is kept nowhere else.
    /// </summary>
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext is ISecurePasswordBoxViewModel viewModel)
        {
            viewModel.IsShowingDummyPassword = false;
            viewModel.Password = PasswordBox.Password;
        }
    }
}

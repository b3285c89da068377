using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Common.UI.Dialogs.Credentials;

public partial class SetCredentialsDialog : ChromeWindow
{
    public SetCredentialsDialog()
    {
        this.InitializeComponent();
    }

    private SetCredentialsDialogViewModel ViewModel => DataContext as SetCredentialsDialogViewModel;

    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            ViewModel.Password = PasswordBox.Password;
        }
    }

    /// <summary>
    /// Closes only with a user and a password that fits the devices.
    /// </summary>
    private void OnOk(object sender, RoutedEventArgs e)
    {
        if (ViewModel?.CanApply == true)
        {
            DialogResult = true;
        }
    }
}

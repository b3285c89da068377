namespace Client.Configuration.Devices.AddEditDevices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.SecurePassword;

/// <summary>
/// Interaction logic for AuxDeviceDialog.xaml
/// </summary>
public partial class AuxDeviceDialog : ChromeWindow
{
    public AuxDeviceDialog()
    {
        InitializeComponent();
        // The name box gets initial focus.
        FocusManager.SetFocusedElement(this, nameTextBox);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Only the height follows content; width stays as set.
        SizeToContent = SizeToContent.Height;
    }

    /// <summary>
    /// Hands a typed password to the dialog's secure password view model; it replaces the stored one the box stood for.
    /// </summary>
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (sender is PasswordBox { DataContext: ISecurePasswordBoxViewModel viewModel } passwordBox)
        {
            viewModel.IsShowingDummyPassword = false;
            viewModel.Password = passwordBox.Password;
        }
    }
}

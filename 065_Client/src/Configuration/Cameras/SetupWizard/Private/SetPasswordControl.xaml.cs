/*
 * Code-behind for the password entry control: besides building the XAML content, it moves keyboard
 * focus into the password box once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    /// <summary>
    /// Interaction logic to set the password.
    /// </summary>
    public partial class SetPasswordControl : UserControl
    {
        public SetPasswordControl()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            PasswordBox.Focus();
        }
    }
}

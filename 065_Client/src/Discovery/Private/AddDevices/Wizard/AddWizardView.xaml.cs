using Client.Common.RenderWindow;

namespace Client.Discovery.Private.AddDevices.Wizard
{
    /// <summary>
    /// Interaction logic for AddWizardView.xaml
    /// </summary>
    public partial class AddWizardView : ChromeWindow
    {
        #region Constructors

        /// <summary>
        /// Window for the device-adding wizard; its behaviour is in the view model.
        /// </summary>
        public AddWizardView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        /// <summary>
        /// Hands the password page's typed passwords to its view model; they are kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var passwordBox = (System.Windows.Controls.PasswordBox)sender;
            if (passwordBox.DataContext is not Password.SetPasswordViewModel viewModel)
            {
                return;
            }

            if (Equals(passwordBox.Tag, "Confirm"))
            {
                viewModel.ConfirmPassword = passwordBox.Password;
            }
            else
            {
                viewModel.Password = passwordBox.Password;
            }
        }
    }
}

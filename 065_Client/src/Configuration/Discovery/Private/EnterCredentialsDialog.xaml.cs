using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Discovery.Private
{
    public partial class EnterCredentialsDialog : ChromeWindow
    {
        /// <summary>
        /// Loads the XAML.
        /// </summary>
        public EnterCredentialsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the typed password to the view model; it is kept nowhere else.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is IEnterCredentialsDialogViewModel viewModel)
            {
                viewModel.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
            }
        }
    }
}

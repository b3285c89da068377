using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.HttpNotification
{
    /// <summary>
    /// Code-behind for a user control for selecting parameters of an HTTP Notification rule
    /// </summary>
    public partial class HttpNotificationActionView : UserControl
    {
        #region Constructors
        
        /// <summary>
        /// Creates the named parts declared in the XAML, such as BodyTextBox; none of them can be
        /// reached before this call returns.
        /// </summary>
        public HttpNotificationActionView()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Hands the typed password to the view model's password box model; a typed password replaces the stored one.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is HttpNotificationActionViewModel viewModel && viewModel.SecurePasswordViewModel != null)
            {
                viewModel.SecurePasswordViewModel.IsShowingDummyPassword = false;
                viewModel.SecurePasswordViewModel.Password = ((PasswordBox)sender).Password;
            }
        }
    }
}

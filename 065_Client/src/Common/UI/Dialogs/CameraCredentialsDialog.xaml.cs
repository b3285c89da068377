/*
 * Code-behind for a dialog asking for a camera user name and password; callers set
 * UserInstructions, then read UserName and Password after a true DialogResult, which OK sets only
 * when both inputs are valid.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;

using Telvonex.UI;

using Client.Common.UI.UIHelpers;
using Client.Properties;

#pragma warning disable 1591

namespace Client.Common.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for CameraCredentialsDialog.xaml
    /// </summary>
    public partial class CameraCredentialsDialog
    {
        public static readonly DependencyProperty UserInstructionsProperty =
            DependencyProperty.Register("UserInstructions", typeof(string), typeof(CameraCredentialsDialog));

        public static readonly DependencyProperty UserNameProperty =
            DependencyProperty.Register("UserName", typeof(string), typeof(CameraCredentialsDialog));

        public CameraCredentialsDialog()
        {
            InitializeComponent();
            // Puts logical focus on the user name box within the window's focus scope so typing
            // starts there when the dialog opens.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), TextBoxUsername);
        }

        public string UserInstructions
        {
            get { return (string)GetValue(UserInstructionsProperty); }
            set { SetValue(UserInstructionsProperty, value); }
        }

        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            private set { SetValue(UserNameProperty, value); }
        }

        /// <summary>
        /// Read straight from the password box on each access rather than kept in a dependency
        /// property.
        /// </summary>
        public string Password
        {
            get { return ValidatedPasswordBox.Password; }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // If either check fails DialogResult stays unset and the dialog stays open; the user
            // name binding is validated first and the password check is skipped when it fails.
            if (DataBindingHelper.ValidateAndUpdate(TextBoxUsername)
                && ValidatedPasswordBox.IsValid)
            {
                Log.Info("ControlEvent - button OK clicked");
                DialogResult = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }
    }
}

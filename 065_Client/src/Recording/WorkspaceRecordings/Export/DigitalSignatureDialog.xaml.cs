/*
 * Code-behind for a dialog that asks for an optional signing password. The validate command closes
 * it with a true result only when no password is wanted, or when both boxes are valid and
 * identical. Callers then read UsePassword and Password.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;
using Client.Properties;

namespace Client.Recording.WorkspaceRecordings.Export
{
    /// <summary>
    /// Interaction logic for DigitalSignatureDialog.xaml
    /// </summary>
    public partial class DigitalSignatureDialog : ChromeWindow
    {
        /// <summary>
        /// Defaults to true, so the dialog demands a password unless the caller turns it off.
        /// </summary>
        public static readonly DependencyProperty UsePasswordProperty =
            DependencyProperty.Register("UsePassword", typeof(bool), typeof(DigitalSignatureDialog),
            new PropertyMetadata(true));

        private readonly IViewService viewService;

        public DigitalSignatureDialog()
        {
            InitializeComponent();

            viewService = ServiceResolver.Resolve<IViewService>();
        }

        public bool UsePassword
        {
            get { return (bool)GetValue(UsePasswordProperty); }
            set { SetValue(UsePasswordProperty, value); }
        }

        public string Password
        {
            get { return ValidatedPasswordBox.Password; }
            set { ValidatedPasswordBox.Password = value; }
        }

        private void ExecuteValidatePassword(object sender, ExecutedRoutedEventArgs e)
        {
            if (UsePassword)
            {
                // PasswordsMatch runs last because of short-circuiting, so the mismatch warning
                // appears only when both boxes already pass their own validation. On any failure
                // DialogResult stays unset and the dialog remains open.
                if (ValidatedPasswordBox.IsValid && ConfirmValidatedPasswordBox.IsValid && PasswordsMatch())
                {
                    DialogResult = true;
                }
            }
            else
            {
                // Cleared so a caller reading Password after a no-password close gets an empty
                // string rather than leftover typing.
                Password = string.Empty;
                DialogResult = true;
            }
        }

        private bool PasswordsMatch()
        {
            bool match = Password == ConfirmValidatedPasswordBox.Password;
            if (!match)
            {
                viewService.ShowMessageBox(this, Properties.Resources.DigitalSignature_PasswordsDontMatch, Title,
                            MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }

            return match;
        }
    }
}

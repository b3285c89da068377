/*
 * Modal dialog that collects an optional password for a digital signature and closes with
 * DialogResult true once the input is acceptable. Callers read UsePassword and Password after it
 * closes; Password reads and writes the first password box.
 */
using Telvonex.DependencyInjection;

using Client.Common.RenderWindow;
using Client.Common.Telemetering;
using Client.Properties;

using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;

using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

namespace Client.Recordings.Export
{
    public partial class DigitalSignatureDialog : ChromeWindow
    {
        private readonly IViewService viewService;

        public DigitalSignatureDialog()
        {
            InitializeComponent();
            viewService = ServiceResolver.Resolve<IViewService>();
        }

        public static readonly DependencyProperty UsePasswordProperty =
            DependencyProperty.Register("UsePassword", typeof(bool), typeof(DigitalSignatureDialog), new PropertyMetadata(true));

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

        /// <summary>
        /// Closes only when passwords are disabled, or when both boxes validate and match. A
        /// failing validation does nothing and leaves the dialog open.
        /// </summary>
        private void ExecuteValidatePassword(object sender, ExecutedRoutedEventArgs e)
        {
            if (UsePassword && ValidatedPasswordBox.IsValid && ConfirmValidatedPasswordBox.IsValid)
            {
                if (PasswordsMatch())
                {
                    DialogResult = true;
                }
            }
            else if (!UsePassword)
            {
                // Clearing the box means callers get an empty password when UsePassword is off,
                // whatever was typed.
                Password = string.Empty;
                DialogResult = true;
            }
        }

        private bool PasswordsMatch()
        {
            if (Password == ConfirmValidatedPasswordBox.Password)
            {
                return true;
            }
            // Warns the user and returns false, so the dialog stays open for another attempt.
            viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.DigitalSignature_PasswordsDontMatch, Title, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, UserInteractionTelemetryResources.PasswordDoesNotMatch);
            return false;
        }
    }
}

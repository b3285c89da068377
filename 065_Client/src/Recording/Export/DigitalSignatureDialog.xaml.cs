/*
 * Collects an optional password for a digital signature, using a validated entry box and a
 * confirmation box. The command handler accepts the dialog when the password is turned off, or
 * when both boxes are valid and hold the same text. A mismatch shows a warning through the
 * resolved view service and leaves the dialog open.
 */
namespace Client.Recording.Export
{
    using Client.Common.RenderWindow;
    using Client.Common.UI;
    using Client.Properties;
    using Telvonex.DependencyInjection;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Interaction logic for DigitalSignatureDialog.xaml
    /// </summary>
    public partial class DigitalSignatureDialog : ChromeWindow
    {
        private readonly IViewService viewService;

        public DigitalSignatureDialog()
        {
            this.InitializeComponent();
            // The view service is taken from the service resolver rather than passed in, and is
            // used here only to show the mismatch warning.
            this.viewService = ServiceResolver.Resolve<IViewService>();
        }

        /// <summary>
        /// Defaults to true, so a password is required unless this is switched off.
        /// </summary>
        public static readonly DependencyProperty UsePasswordProperty = DependencyProperty.Register(
            nameof(UsePassword),
            typeof(bool),
            typeof(DigitalSignatureDialog),
            new PropertyMetadata(true));

        public bool UsePassword
        {
            get { return (bool)this.GetValue(UsePasswordProperty); }
            set { this.SetValue(UsePasswordProperty, value); }
        }

        public string Password
        {
            get { return this.ValidatedPasswordBox.Password; }
            set { this.ValidatedPasswordBox.Password = value; }
        }

        /// <summary>
        /// Setting DialogResult closes the dialog. When a password is required but either box is
        /// invalid, or the two texts differ, neither branch sets it and the dialog stays open.
        /// </summary>
        private void ExecuteValidatePassword(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.UsePassword && this.ValidatedPasswordBox.IsValid && this.ConfirmValidatedPasswordBox.IsValid)
            {
                if (this.PasswordsMatch())
                {
                    this.DialogResult = true;
                }
            }
            else if (!this.UsePassword)
            {
                // Clears any typed text, so callers reading Password get an empty string when no
                // password is used.
                this.Password = string.Empty;
                this.DialogResult = true;
            }
        }

        private bool PasswordsMatch()
        {
            if (this.Password == this.ConfirmValidatedPasswordBox.Password)
            {
                return true;
            }

            this.viewService.ShowMessageBox(this, Properties.Resources.DigitalSignature_PasswordsDontMatch, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            return false;
        }
    }
}

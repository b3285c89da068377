namespace Client.Views.Navigation.Playback.Export
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Client.Common.RenderWindow;
    using Client.Properties;

    /// <summary>
    /// The digital signature dialog.
    /// </summary>
    public partial class DigitalSignatureDialog
    {
        /// <summary>
        /// The use password property.
        /// </summary>
        public static readonly DependencyProperty UsePasswordProperty = DependencyProperty.Register(
            nameof(UsePassword),
            typeof(bool),
            typeof(DigitalSignatureDialog),
            new PropertyMetadata(true));

        /// <summary>
        /// The view service.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalSignatureDialog"/> class.
        /// </summary>
        public DigitalSignatureDialog()
        {
            this.InitializeComponent();

            this.viewService = ServiceResolver.Resolve<IViewService>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether use password.
        /// </summary>
        public bool UsePassword
        {
            get
            {
                return (bool)this.GetValue(UsePasswordProperty);
            }

            set
            {
                this.SetValue(UsePasswordProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return this.ValidatedPasswordBox.Password;
            }

            set
            {
                this.ValidatedPasswordBox.Password = value;
            }
        }

        /// <summary>
        /// The execute validate password.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ExecuteValidatePassword(object sender, ExecutedRoutedEventArgs e)
        {
            // If the password protecting is not used, we clear the password and return the result.
            if (this.UsePassword && this.ValidatedPasswordBox.IsValid && this.ConfirmValidatedPasswordBox.IsValid)
            {
                // A mismatch shows a message and leaves the dialog open for correction.
                if (this.PasswordsMatch())
                {
                    this.DialogResult = true;
                }
            }
            else if (!this.UsePassword)
            {
                // Clearing ensures callers reading Password after a "no password" choice get an
                // empty string, not text typed earlier.
                this.Password = string.Empty;
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Compare the inserted Password and the confirm password if they macth or not.
        /// </summary>
        /// <returns>
        /// True if the PasswordBox matches; otherwise false.
        /// </returns>
        private bool PasswordsMatch()
        {
            // Ordinal string comparison; the text is compared exactly as typed.
            if (this.Password != this.ConfirmValidatedPasswordBox.Password)
            {
                this.viewService.ShowMessageBox(this, Properties.Resources.DigitalSignature_PasswordsDontMatch, this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return false;
            }

            return true;
        }
    }
}

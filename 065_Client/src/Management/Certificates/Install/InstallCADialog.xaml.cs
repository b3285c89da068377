namespace Client.Management.Certificates.Install
{
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;

    using Client.Configuration.Application.Settings.DialogConfiguration;

    /// <summary>
    /// Install Certificate Dialog.
    /// </summary>
    public partial class InstallCADialog : Window
    {
        /// <summary>
        /// Created once per type, so every instance of the dialog shares the same column settings
        /// and any width changes made to them.
        /// </summary>
        private static readonly IDialogSettings settings =
            DialogSettingsFactory.Acquire<InstallCADialog>(GetColumnSettings);

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallCADialog"/> class.
        /// </summary>
        public InstallCADialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the settings for the Certificate information dialog.
        /// </summary>
        public static IDialogSettings Settings
        {
            get
            {
                return settings;
            }
        }

        /// <summary>
        /// Gets the column settings.
        /// </summary>
        /// <returns>
        /// Return a dialog settings 
        /// </returns>
        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();

            // The three columns registered here are IssuedBy, IssuedTo and ValidTo, and they are
            // all passed true; these names must match the columns the grid view expects.
            settings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy, true);
            settings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo, true);
            settings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo, true);

            return settings;
        }
    }
}

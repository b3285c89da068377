/*
 * Code-behind for the CS pre-install dialog. A static settings object, acquired once per dialog
 * type, registers the FileName, IssuedBy, IssuedTo, ValidTo and Issue columns with their default
 * widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificate.Install
{
    public partial class PreInstallCSDialog
    {
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<PreInstallCSDialog>(
            GetColumnSettings
            );

        public PreInstallCSDialog()
        {
            this.InitializeComponent();
        }

        public static IDialogSettings Settings => settings;

        private static DialogSettings GetColumnSettings()
        {
            var dialogSettings = new DialogSettings();
            // FileName has no width of its own and takes the IssuedBy default.
            dialogSettings.Register("FileName", DefaultColumnWidths.CertificateIssuedBy, true);
            dialogSettings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy, true);
            dialogSettings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo, true);
            dialogSettings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo, true);
            // Issue reuses the ValidTo default width.
            dialogSettings.Register("Issue", DefaultColumnWidths.CertificateValidTo, true);

            return dialogSettings;
        }
    }
}

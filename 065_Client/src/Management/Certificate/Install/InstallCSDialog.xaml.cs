/*
 * Code-behind for the CS certificate install dialog. A static settings object, acquired once per
 * dialog type, registers the IssuedBy, IssuedTo, ValidTo and NbrTargetDevices columns with their
 * default widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificate.Install
{
    public partial class InstallCSDialog
    {
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<InstallCSDialog>(
            GetColumnSettings
            );

        public InstallCSDialog()
        {
            this.InitializeComponent();
        }

        public static IDialogSettings Settings => settings;

        private static DialogSettings GetColumnSettings()
        {
            var dialogSettings = new DialogSettings();
            dialogSettings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy, true);
            dialogSettings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo, true);
            dialogSettings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo, true);
            // NbrTargetDevices reuses the ValidTo default width, since no separate width is used
            // here.
            dialogSettings.Register("NbrTargetDevices", DefaultColumnWidths.CertificateValidTo, true);
            return dialogSettings;
        }
    }
}

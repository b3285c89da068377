/*
 * Code-behind for the CA certificate install dialog. A static settings object, acquired once per
 * dialog type, registers the IssuedBy, IssuedTo and ValidTo columns with their default widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificate.Install
{
    public partial class InstallCADialog
    {
        /// <summary>
        /// GetColumnSettings is passed as a method group, so the factory decides when the default
        /// column settings are built.
        /// </summary>
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<InstallCADialog>(
            GetColumnSettings
            );

        public InstallCADialog()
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

            return dialogSettings;
        }
    }
}

/*
 * Code-behind whose only logic is the dialog's column widths. A static field asks
 * DialogSettingsFactory for this dialog type's settings and passes GetColumnSettings as the
 * builder of default widths for the certificate grid columns.
 */
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;


namespace Client.Management.Certificates.Install
{
    /// <summary>
    /// Interaction logic for InstallCSDialog.xaml
    /// </summary>
    public partial class InstallCSDialog : ChromeWindow
    {
        public InstallCSDialog()
        {
            InitializeComponent();
        }

        public static IDialogSettings Settings { get { return settings; } }

        private static DialogSettings GetColumnSettings()
        {
            var columnSettings = new DialogSettings();
            // Columns are keyed by view model property names via nameof, so renaming a property
            // keeps its key in step.
            columnSettings.Register(nameof(PreInstallCertificateViewModel.IssuedBy), DefaultColumnWidths.CertificateIssuedBy);
            columnSettings.Register(nameof(PreInstallCertificateViewModel.IssuedTo), DefaultColumnWidths.CertificateIssuedTo);
            columnSettings.Register(nameof(PreInstallCertificateViewModel.ValidTo), DefaultColumnWidths.CertificateValidTo);
            // The target-device count column reuses the valid-to default width.
            columnSettings.Register(nameof(PreInstallCertificateViewModel.NbrTargetDevices), DefaultColumnWidths.CertificateValidTo);

            return columnSettings;
        }

        /// <summary>
        /// GetColumnSettings is handed over as a delegate, so when and whether it runs is up to the
        /// factory.
        /// </summary>
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<InstallCSDialog>(GetColumnSettings);
    }
}

/*
 * Code-behind for the wizard's summary page that also holds the saved column layout for its grid.
 * The settings are acquired in the static initializer through DialogSettingsFactory, with
 * GetColumnSettings supplying the defaults.
 */
using System.Windows;
using System.Windows.Controls;

using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.Summary
{
    /// <summary>
    /// Interaction logic for SummaryControl.xaml
    /// </summary>
    public partial class SummaryControl
    {
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<SummaryControl>(GetColumnSettings);
        public static IDialogSettings Settings => settings;

        public SummaryControl()
        {
            InitializeComponent();
        }

        #region Application user settings

        /// <summary>
        /// Registers one column per PreInstallCertificateDeviceViewModel property, using nameof so
        /// the keys follow the property names. The Issue column takes the CertificateValidTo
        /// default width.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();

            settings.Register(nameof(PreInstallCertificateDeviceViewModel.TargetDevice), DefaultColumnWidths.DeviceAddress);
            settings.Register(nameof(PreInstallCertificateDeviceViewModel.IssuedBy), DefaultColumnWidths.CertificateIssuedBy);
            settings.Register(nameof(PreInstallCertificateDeviceViewModel.IssuedTo), DefaultColumnWidths.CertificateIssuedTo);
            settings.Register(nameof(PreInstallCertificateDeviceViewModel.ValidTo), DefaultColumnWidths.CertificateValidTo);
            settings.Register(nameof(PreInstallCertificateDeviceViewModel.Issue), DefaultColumnWidths.CertificateValidTo);

            return settings;
        }
        #endregion
    }
}

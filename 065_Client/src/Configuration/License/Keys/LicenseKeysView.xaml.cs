/*
 * Hosts the license keys view and exposes its dialog settings. These are acquired once through
 * DialogSettingsFactory, with a callback that registers the LicenseKey and Licenses columns and
 * their default widths.
 */
namespace Client.Configuration.License.Keys
{
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LicenseKeysView.xaml
    /// </summary>
    public partial class LicenseKeysView : UserControl
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<LicenseKeysView>(GetColumnSettings);

        public LicenseKeysView()
        {
            this.InitializeComponent();
        }

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("LicenseKey", DefaultColumnWidths.LicenseKey, true);
            settings.Register("Licenses", DefaultColumnWidths.Licenses, true);
            return settings;
        }
    }
}

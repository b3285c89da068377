/*
 * Provides a chrome window for firmware upgrades that fetches per-dialog column settings through
 * DialogSettingsFactory before its markup is built. The settings are held in a private dependency
 * property so the XAML can bind to them. CreateColumnSettings supplies the default column layout.
 */
using System.Windows;
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Firmware.Private.UI
{
    /// <summary>Interaction logic for UpgradeFirmwareDialog.xaml</summary>
    public partial class UpgradeFirmwareDialog : ChromeWindow
    {
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings), typeof(UpgradeFirmwareDialog));

        public UpgradeFirmwareDialog()
        {
            // Settings is assigned before InitializeComponent, so the value is already in place
            // while the markup's elements are being created.
            Settings = DialogSettingsFactory.Acquire<UpgradeFirmwareDialog>(CreateColumnSettings);
            InitializeComponent();
        }

        private IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// This registers five columns, Model, Quantity, Firmware, UpgradeTo and UpgradeType, each
        /// with a width from DefaultColumnWidths and true as the third argument.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            DialogSettings settings = new();
            settings.Register("Model", DefaultColumnWidths.FirmwareDeviceModel, true);
            settings.Register("Quantity", DefaultColumnWidths.DeviceCount, true);
            settings.Register("Firmware", DefaultColumnWidths.DeviceFirmware, true);
            settings.Register("UpgradeTo", DefaultColumnWidths.UpgradeToFirmware, true);
            settings.Register("UpgradeType", DefaultColumnWidths.FirmwareUpgradeType, true);

            return settings;
        }
    }
}

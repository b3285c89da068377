/*
 * Gives the device install view its dialog settings. The constructor loads the XAML, then asks
 * DialogSettingsFactory for settings tied to this control type, passing CreateDialogSettings as
 * the builder. The result is stored in a private Settings dependency property.
 */
using Telvonex.Core.Contracts;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    public partial class DeviceInstallControl
    {
        // Using a DependencyProperty as the backing store for Settings.  This enables animation, styling, binding, etc...
        private static readonly System.Windows.DependencyProperty SettingsProperty = System.Windows.DependencyProperty.Register(
                "Settings",
                typeof(IDialogSettings),
                typeof(DeviceInstallControl));

        public DeviceInstallControl()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the loaded visual tree exists when the property
            // is set. The method group is passed as a delegate rather than as its result.
            this.Settings = DialogSettingsFactory.Acquire<DeviceInstallControl>(CreateDialogSettings);
        }

        private IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        private static DialogSettings CreateDialogSettings()
        {
            var dialogSettings = new DialogSettings();
            // Registers one entry per device column: a string key, its default width and the same
            // true flag. The keys are plain strings, so a typo still compiles.
            dialogSettings.Register("Address", DefaultColumnWidths.DeviceAddress, true);
            dialogSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
            dialogSettings.Register("Model", DefaultColumnWidths.DeviceModel, true);
            dialogSettings.Register("Status", DefaultColumnWidths.DeviceStatus, true);

            return dialogSettings;
        }
    }
}

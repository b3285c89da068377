/*
 * Code-behind for the device results dialog, which loads persisted dialog settings with default
 * column widths for the address, MAC address and description columns.
 */
using Client.Common.RenderWindow;
using System.Windows;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Application.Jobs.Private.Results.DeviceResults
{
    public partial class DeviceResultsWindow : ChromeWindow
    {
        public DeviceResultsWindow()
        {
            // Settings are acquired before InitializeComponent, so the value already exists when
            // the XAML content is built; GetColumnSettings supplies the defaults.
            Settings = DialogSettingsFactory.Acquire<DeviceResultsWindow>(GetColumnSettings);

            InitializeComponent();
        }

        /// <summary>
        /// Registered under the name Settings, matching the private property that wraps it.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(DeviceResultsWindow));

        private IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register(nameof(DeviceResultModel.Address), DefaultColumnWidths.TaskResultAddress, true);
            settings.Register(nameof(DeviceResultModel.MacAddress), DefaultColumnWidths.TaskResultMacAddress, true);
            settings.Register("Description", DefaultColumnWidths.TaskResultDescription, true);

            return settings;
        }
    }
}

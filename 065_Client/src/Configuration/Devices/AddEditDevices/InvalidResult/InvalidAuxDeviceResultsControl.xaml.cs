/*
 * Code-behind for a list control that shows aux devices with their operation result. It sets up
 * the widths of the Address, Name, Model, MacAddress and Result columns and keeps double-clicks on
 * list items from going further.
 */
using Client.Common;
using Client.Common.UI;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public partial class InvalidAuxDeviceResultsControl : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so the XAML can bind to the column settings, while
        /// the CLR wrapper stays private.
        /// </summary>
        static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(InvalidAuxDeviceResultsControl));

        public InvalidAuxDeviceResultsControl()
        {
            InitializeComponent();

            // The lambda builds the default settings handed to Acquire. Result gets a fixed width
            // of 130, and the other columns take their widths from DefaultColumnWidths.
            Settings = DialogSettingsFactory.Acquire<InvalidAuxDeviceResultsControl>(() =>
            {
                var dialogSettings = new DialogSettings();
                dialogSettings.Register("Address", DefaultColumnWidths.DeviceAddress, true);
                dialogSettings.Register("Name", DefaultColumnWidths.DeviceName, true);
                dialogSettings.Register("Model", DefaultColumnWidths.DeviceModel, true);
                dialogSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
                dialogSettings.Register("Result", 130, true);
                return dialogSettings;
            });
        }

        private IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        void OnListBoxItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the routed event handled keeps later handlers on the route from acting on a
            // row double-click.
            e.Handled = true;
        }
    }
}

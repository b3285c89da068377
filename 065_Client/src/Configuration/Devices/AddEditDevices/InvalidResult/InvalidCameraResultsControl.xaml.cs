/*
 * Code-behind for a list control that shows camera devices with their operation result. It
 * registers default widths for the Address, Model, MacAddress and Result columns, with no Name
 * column, and stops double-clicks on list items.
 */
using Client.Common;
using Client.Common.UI;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public partial class InvalidCameraResultsControl : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so the XAML can bind to the settings. The CLR
        /// wrapper is private.
        /// </summary>
        static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings",
            typeof(IDialogSettings),
            typeof(InvalidCameraResultsControl));

        public InvalidCameraResultsControl()
        {
            InitializeComponent();

            // The lambda supplies the default settings handed to Acquire. Result is fixed at 130,
            // and the other columns use DefaultColumnWidths.
            Settings = DialogSettingsFactory.Acquire<InvalidCameraResultsControl>(() =>
            {
                var dialogSettings = new DialogSettings();
                dialogSettings.Register("Address", DefaultColumnWidths.DeviceAddress, true);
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
            // Handling the routed event here keeps a row double-click from reaching later
            // handlers.
            e.Handled = true;
        }
    }
}

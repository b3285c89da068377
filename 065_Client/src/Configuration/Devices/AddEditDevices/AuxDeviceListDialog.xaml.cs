/*
 * Code-behind for the auxiliary device list window. The constructor gets dialog settings from
 * DialogSettingsFactory, passing a builder for the default column widths, and stores them in a
 * private dependency property. The load handler sets up resizing and removes the size limits, and
 * double-clicks on list items are swallowed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Devices.AddEditDevices

{
    public partial class AuxDeviceListDialog
    {
        private const int AuxDeviceStateIconWidth = 21;

        public AuxDeviceListDialog()
        {
            // The settings are assigned before InitializeComponent, so they are already in place
            // when the XAML content is built.
            Settings = DialogSettingsFactory.Acquire<AuxDeviceListDialog>(CreateColumnSettings);

            InitializeComponent();
        }

        private IDialogSettings Settings
        {
            get { return (IDialogSettings)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        private static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(AuxDeviceListDialog));

        private static DialogSettings<AuxDeviceListDialog> CreateColumnSettings()
        {
            var settings = new DialogSettings<AuxDeviceListDialog>();

            settings.Columns.Register("Address", DefaultColumnWidths.DeviceAddress, true);
            settings.Columns.Register("Port", DefaultColumnWidths.DevicePort, true);
            settings.Columns.Register("Model", DefaultColumnWidths.DeviceModel, true);
            settings.Columns.Register("SerialNumber", DefaultColumnWidths.DeviceSerialNumberWithIcon, true);
            // The Name column is widened by the 21-pixel state icon, so its width is DeviceName +
            // 21.
            settings.Columns.Register("Name", DefaultColumnWidths.DeviceName + AuxDeviceStateIconWidth, true);

            return settings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Both limits are set to positive infinity after SetupResizing, so the list and the
            // window can grow without a cap.
            devicesListView.MaxHeight = Double.PositiveInfinity;
            MaxWidth = Double.PositiveInfinity;
        }

        private void ListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the routed event handled stops the double-click from bubbling to ordinary
            // handlers further up the tree.
            e.Handled = true;
        }
    }
}

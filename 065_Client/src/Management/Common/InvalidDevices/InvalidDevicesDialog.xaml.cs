/*
 * Provides the dialog window that lists invalid devices, together with its view model. The window
 * acquires column settings keyed by its own type. It supplies default widths for the address, MAC
 * and status columns, named after the InvalidDeviceViewModel properties. Settings is set before
 * InitializeComponent, so it is in place when the XAML loads. The view model copies the devices
 * into an observable collection and picks the description text from isCancelable.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Themes.Svg;

using IDialogSettings = Client.Configuration.Application.Settings.DialogConfiguration.IDialogSettings;

namespace Client.Management.Common.InvalidDevices
{
    public partial class InvalidDevicesDialog : ChromeWindow
    {
        /// <summary>
        /// Registered as a dependency property so that XAML bindings can reach the private Settings
        /// value.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(InvalidDevicesDialog));

        public InvalidDevicesDialog()
        {
            // The callback builds the default settings used by DialogSettingsFactory. Each column
            // is registered under the matching InvalidDeviceViewModel property name.
            Settings = DialogSettingsFactory.Acquire<InvalidDevicesDialog>(() =>
            {
                var defaultDialogSettings = new DialogSettings();
                defaultDialogSettings.Register(nameof(InvalidDeviceViewModel.Address), DefaultColumnWidths.DeviceAddress, true);
                defaultDialogSettings.Register(nameof(InvalidDeviceViewModel.MacAddress), DefaultColumnWidths.DeviceMacAddress, true);
                defaultDialogSettings.Register(nameof(InvalidDeviceViewModel.Status), DefaultColumnWidths.DeviceStatus, true);
                return defaultDialogSettings;
            });

            InitializeComponent();
        }

        private IDialogSettings Settings { get => (IDialogSettings)GetValue(SettingsProperty); set => SetValue(SettingsProperty, value); }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // After the resizing setup, the device list's height cap is removed.
            listViewDevices.MaxHeight = double.PositiveInfinity;
        }
    }

    public class InvalidDevicesDialogViewModel : DialogViewModelBase
    {
        public InvalidDevicesDialogViewModel(IEnumerable<InvalidDeviceViewModel> devices, bool isCancelable)
        {
            ArgumentNullException.ThrowIfNull(devices);
            Devices = new ObservableCollection<InvalidDeviceViewModel>(devices);

            IsCancelable = isCancelable;
            // A cancelable dialog shows the text saying the user may proceed; otherwise it shows
            // the text saying they may not.
            Description = isCancelable ? Properties.Resources.InvalidDevicesDialog_IsAllowedToProceed : Properties.Resources.InvalidDevicesDialog_IsNotAllowedToProceed;
        }

        public ObservableCollection<InvalidDeviceViewModel> Devices { get; private set; }

        public string Description { get; private set; }

        public bool IsCancelable { get; private set; }
    }
}

/*
 * Code-behind for the device selection page. It sets up persisted column settings and passes
 * checkbox clicks to the view model. It also keeps the server combo box from shrinking as
 * different servers are chosen.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.ExportImport.Internal.Import.DeviceSelectPage
{
    public partial class DeviceSelectPage : UserControl
    {
        /// <summary>
        /// Backing dependency property for the private Settings wrapper, so the value lives in
        /// WPF's property system.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register(
                nameof(Settings),
                typeof(IDialogSettings),
                typeof(DeviceSelectPage));

        public DeviceSelectPage()
        {
            InitializeComponent();
            // The builder is passed as a callback rather than called here, so Acquire decides
            // whether the defaults are built.
            Settings = DialogSettingsFactory.Acquire<DeviceSelectPage>(CreateDialogSettings);
        }

        private IDialogSettings Settings
        {
            get => (IDialogSettings)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

        private static DialogSettings CreateDialogSettings()
        {
            var settings = new DialogSettings();

            settings.Register("Address", DefaultColumnWidths.DeviceAddress, true);
            settings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, true);
            settings.Register("Model", DefaultColumnWidths.DeviceModel, true);
            // The ProductType column takes its default width from DeviceName.
            settings.Register("ProductType", DefaultColumnWidths.DeviceName, true);
            settings.Register("Tags", DefaultColumnWidths.DeviceTags, true);

            return settings;
        }

        /// <summary>
        /// A click is ignored when the DataContext does not implement IDeviceSelectPage.
        /// </summary>
        private void DeviceCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is IDeviceSelectPage viewModel)
            {
                viewModel.DeviceSelectionClicked();
            }
        }

        private void SelectAllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is IDeviceSelectPage viewModel)
            {
                viewModel.SelectAllClicked();
            }
        }

        private void ComboBoxServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBoxServer)
            {
                // MinWidth only ever grows: at ActualWidth 180 over MinWidth 120 it becomes 180,
                // and a later, narrower choice keeps the box at 180.
                if (comboBoxServer.MinWidth < comboBoxServer.ActualWidth)
                {
                    comboBoxServer.MinWidth = comboBoxServer.ActualWidth;
                }
            }
        }
    }
}

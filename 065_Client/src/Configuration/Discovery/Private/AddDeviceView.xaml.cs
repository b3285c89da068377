/*
 * Code-behind for a WPF user control that lists discovered devices for adding. When its data
 * context changes, it hands the list the view model's device filter. A static settings object for
 * the view is obtained once from a dialog settings factory, which receives a builder that
 * registers seven named columns with default widths.
 */
using System.Windows.Controls;
using Client.Common.UI.Controls.Buttons;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Discovery.Private
{
    public partial class AddDeviceView : UserControl
    {
        public AddDeviceView()
        {
            // Loads the XAML, which creates DeviceListView and the other named elements that the
            // handlers below use.
            InitializeComponent();
        }

        /// <summary>
        /// The list shows the visible devices only, by the page's filter.
        /// </summary>
        private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // If the new context is null or not an AddDeviceViewModel, the filter becomes null, so
            // the list stops filtering and shows every item.
            DeviceListView.Items.Filter = (e.NewValue as AddDeviceViewModel)?.DiscoveredDeviceFilter;
        }

        /// <summary>
        /// The static initializer runs once for the type; CreateDialogSettings is passed as a
        /// method group, so it is not called here.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<AddDeviceView>(CreateDialogSettings);

        private static DialogSettings CreateDialogSettings()
        {
            DialogSettings newSettings = new DialogSettings();

            // Columns are registered by string key, with widths taken from DefaultColumnWidths;
            // every registration here passes true as the third argument.
            newSettings.Register("Name",
                                           DefaultColumnWidths.CameraName,
                                           true);

            newSettings.Register("Status",
                                           DefaultColumnWidths.DeviceStatus,
                                           true);

            newSettings.Register("Address",
                                           DefaultColumnWidths.DeviceAddress,
                                           true);

            newSettings.Register("HostName",
                                           DefaultColumnWidths.DeviceHostName,
                                           true);

            newSettings.Register("MacAddress",
                                           DefaultColumnWidths.DeviceMacAddress,
                                           true);

            newSettings.Register("Model",
                                           DefaultColumnWidths.DeviceModel,
                                           true);

            newSettings.Register("Manufacturer",
                                           DefaultColumnWidths.DeviceManufacturer,
                                           true);
            return newSettings;
        }
    }
}

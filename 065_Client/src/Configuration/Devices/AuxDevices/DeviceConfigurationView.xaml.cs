/*
 * Hosts the aux-device configuration view and supplies the column layout settings it uses: five
 * column keys, each registered with a default width and a flag.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.Buttons;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Devices.AuxDevices
{
    /// <summary>
    /// Interaction logic for DeviceConfigurationView.xaml
    /// </summary>
    public partial class DeviceConfigurationView : UserControl
    {
        /// <summary>
        /// A static initializer, so the settings are acquired once for the type and shared by every
        /// instance of the view. GetColumnSettings is handed over as a delegate rather than called
        /// here.
        /// </summary>
        public static IDialogSettings Settings { get; } =
            DialogSettingsFactory.Acquire<DeviceConfigurationView>(GetColumnSettings);

        public DeviceConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The column keys are the device row's property names. The registration covers five columns, each with its
        /// default width.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var result = new DialogSettings();
            result.Register("Address",
                DefaultColumnWidths.DeviceAddress,
                true);
            result.Register("Model",
                DefaultColumnWidths.DeviceModel,
                true);
            result.Register("MacAddress",
                DefaultColumnWidths.DeviceMacAddress,
                true);
            result.Register("Name",
                DefaultColumnWidths.DeviceName,
                true);
            result.Register("ServerName",
                DefaultColumnWidths.ServerName,
                true);
            return result;
        }
    }
}

/*
 * Supplies the PTZ camera configuration view and a static column settings object, which is
 * obtained once from a factory given the view's type and a builder of seven columns with default
 * widths.
 */
using System.Windows.Controls;

using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.PtzSettings
{
    /// <summary>
    /// Interaction logic for PtzConfigurationView.xaml
    /// </summary>
    public partial class PtzConfigurationView : UserControl
    {
        //Persistence of dialog column settings. 
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<PtzConfigurationView>(GetColumnSettings);

        public PtzConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passed to the factory as a delegate, so the column list is built only when the factory
        /// calls it.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            DialogSettings columnSettings = new DialogSettings();
            // Column keys are string literals; only Name, PtzType and ServerName pass the extra
            // true argument.
            columnSettings.Register("Name", DefaultColumnWidths.CameraName, true);
            columnSettings.Register("Address", DefaultColumnWidths.DeviceAddress);
            columnSettings.Register("Model", DefaultColumnWidths.DeviceModel);
            columnSettings.Register("PtzType", DefaultColumnWidths.PtzType, true);
            columnSettings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer);
            columnSettings.Register("ServerName", DefaultColumnWidths.ServerName, true);
            columnSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress);
            return columnSettings;
        }
    }
}

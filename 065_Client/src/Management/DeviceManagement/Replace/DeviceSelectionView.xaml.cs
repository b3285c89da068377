/*
 * Code-behind for the device selection view, holding one shared dialog-settings object that
 * registers default widths for the Name, Added and Address columns.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.DeviceManagement.Replace
{
    /// <summary>
    /// UserControl used in Device selection view.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class DeviceSelectionView : UserControl
    {
        /// <summary>
        /// Because this property is static, it is initialized once and shared by all instances;
        /// GetColumnSettings is passed to the factory as a delegate rather than called here.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<DeviceSelectionView>(GetColumnSettings);

        public DeviceSelectionView()
        {
            InitializeComponent();
        }

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Name", DefaultColumnWidths.ReplaceDeviceName, true);
            settings.Register("Added", DefaultColumnWidths.ReplaceDeviceAdded, true);
            settings.Register("Address", DefaultColumnWidths.ReplaceDeviceAddress, true);
            return settings;
        }
    }
}

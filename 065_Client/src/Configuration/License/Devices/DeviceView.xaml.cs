using System.Windows.Controls;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;
using Telvonex.UI.Mvvm;
using CA.Core;

namespace Client.Configuration.License.Devices
{
    /// <summary>
    /// View model for a device
    /// </summary>
    public class DeviceViewModel : IFilterable
    {
        /// <summary>
        /// Creates an instance of <see cref="DeviceViewModel"/>
        /// </summary>
        public DeviceViewModel(string name, string status)
        {
            Name = name;
            Status = status;
        }

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the sortable name
        /// </summary>
        public ComparableName SortableName => new ComparableName(Name);

        /// <summary>
        /// Gets the status
        /// </summary>
        public string Status { get; }

        /// <inheritdoc />
        public object[] GetFilterableObjects()
        {
            // The search filter matches against both the name and the status text.
            return new object[] { Name, Status };
        }
    }

    /// <summary>
    /// Represents the device status view.
    /// </summary>
    public partial class LicenseDeviceStatusView
    {
        static LicenseDeviceStatusView()
        {
            // Runs once per type, so every instance of this view shares the same column settings.
            Settings = DialogSettingsFactory.Acquire<LicenseDeviceStatusView>(GetColumnSettings);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDeviceStatusView"/> class.
        /// </summary>
        public LicenseDeviceStatusView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the grid column settings context.
        /// </summary>
        public static IDialogSettings Settings { get; }

        private static DialogSettings GetColumnSettings()
        {
            var columnSettings = new DialogSettings();
            columnSettings.Register("Name", DefaultColumnWidths.LicenseDeviceName, true);
            columnSettings.Register("Status", DefaultColumnWidths.LicenseStatus, true);
            return columnSettings;
        }
    }
}

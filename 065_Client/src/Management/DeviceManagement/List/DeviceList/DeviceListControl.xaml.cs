/*
 * Code-behind for a WPF UserControl showing a device list: it builds the control from its XAML and
 * supplies the default width and visibility of each list column at type level. GetColumnSettings
 * registers fifteen named columns in a DialogSettings, and the static Settings property passes
 * that builder to DialogSettingsFactory.Acquire with this control's type, so the column defaults
 * are described in one place and shared by all instances.
 */
using System.Windows.Controls;
using Client.Common.UI.Controls.Buttons;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    /// <summary>
    /// Interaction logic for DeviceListControl.xaml
    /// </summary>
    public partial class DeviceListControl : UserControl
    {
        #region Private methods

        /// <summary>
        /// Each Register call pairs a string column key with a default width from
        /// DefaultColumnWidths and a default visibility from DefaultColumnIsVisible; since the keys
        /// are plain strings, a renamed column needs its key changed here as well.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var dict = new DialogSettings();

            dict.Register("CameraNames",        DefaultColumnWidths.CameraName,             DefaultColumnIsVisible.CameraManagementCameraNames);
            dict.Register("Status",             DefaultColumnWidths.DeviceStatus,           DefaultColumnIsVisible.CameraManagementStatus);
            dict.Register("MacAddress",         DefaultColumnWidths.DeviceMacAddress,       DefaultColumnIsVisible.CameraManagementMacAddress);
            dict.Register("Address",            DefaultColumnWidths.DeviceAddress,          DefaultColumnIsVisible.CameraManagementAddress);
            dict.Register("HostName",           DefaultColumnWidths.DeviceHostName,         DefaultColumnIsVisible.CameraManagementHostName);
            dict.Register("Manufacturer",       DefaultColumnWidths.DeviceManufacturer,     DefaultColumnIsVisible.CameraManagementManufacturer);
            dict.Register("Model",              DefaultColumnWidths.DeviceModel,            DefaultColumnIsVisible.CameraManagementModel);
            dict.Register("Firmware",           DefaultColumnWidths.DeviceFirmware,         DefaultColumnIsVisible.CameraManagementFirmware);
            dict.Register("Dhcp",               DefaultColumnWidths.DeviceDhcp,             DefaultColumnIsVisible.CameraManagementDhcp);
            dict.Register("Https",              DefaultColumnWidths.DeviceHttpsStatus,      DefaultColumnIsVisible.CameraManagementHttpsStatus);
            dict.Register("Dot1X",             DefaultColumnWidths.DeviceDot1XStatus,      DefaultColumnIsVisible.CameraManagementDot1XStatus);
            dict.Register("ServerName",         DefaultColumnWidths.ServerName,             DefaultColumnIsVisible.CameraManagementServerName);
            dict.Register("Tags",               DefaultColumnWidths.DeviceTags,             DefaultColumnIsVisible.CameraManagementTags);
            dict.Register("UpnpFriendlyName",   DefaultColumnWidths.DeviceUpnpFriendlyName, DefaultColumnIsVisible.CameraManagementUpnpFriendlyName);
            dict.Register("ManuallyTrusted",    DefaultColumnWidths.DeviceManuallyTrusted,  DefaultColumnIsVisible.CameraManagementManuallyTrusted);

            return dict;
        }

        #endregion

        #region Constructors

        public DeviceListControl()
        {
            // Builds the element tree declared in DeviceListControl.xaml; no other per-instance
            // setup happens here.
            InitializeComponent();
        }

        #endregion

        #region Static fields

        /// <summary>
        /// Set once for the type, not per instance; GetColumnSettings is passed as a method group
        /// rather than a built object, so DialogSettingsFactory decides when the defaults are
        /// created, and the generic argument ties the result to DeviceListControl.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<DeviceListControl>(GetColumnSettings);

        #endregion
    }
}

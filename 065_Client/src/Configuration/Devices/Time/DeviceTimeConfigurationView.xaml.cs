/*
 * Hosts the device time configuration grid and supplies its column defaults. The static Settings
 * property is acquired through DialogSettingsFactory, with GetColumnSettings providing the default
 * column list.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Management.Common.Devices;
using WindowsClientApi.DeviceHandling.DateAndTime.Ntp;

namespace Client.Configuration.Devices.Time
{
    public partial class DeviceTimeConfigurationView : UserControl
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<DeviceTimeConfigurationView>(GetColumnSettings);

        public DeviceTimeConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers each column with a key, a default width and a flag. The flag is true for the
        /// name, enabled, source, both NTP servers, sync alarms and server offset columns, and
        /// false for the rest. Keys use nameof where a matching property exists and literal strings
        /// otherwise.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var dialogSettings = new DialogSettings();
            dialogSettings.Register(nameof(DeviceModel.Name), DefaultColumnWidths.CameraName, true);
            dialogSettings.Register("Address", DefaultColumnWidths.DeviceAddress, false);
            dialogSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, false);
            dialogSettings.Register("Model", DefaultColumnWidths.DeviceModel, false);
            dialogSettings.Register("Enabled", DefaultColumnWidths.IsTimeSynchronizationEnabled, true);
            dialogSettings.Register(nameof(DeviceTimeViewModel.NtpSource), DefaultColumnWidths.NtpSource, true);
            dialogSettings.Register("PrimaryNtp", DefaultColumnWidths.PrimaryNtp, true);
            dialogSettings.Register("SecondaryNtp", DefaultColumnWidths.SecondaryNtp, true);
            dialogSettings.Register("DeviceSyncAlarms", DefaultColumnWidths.DeviceSyncAlarms, true);
            dialogSettings.Register("ServerTimeOffset", DefaultColumnWidths.ServerTimeOffset, true);
            dialogSettings.Register(nameof(DeviceNtpSettingsDto.DeviceUtcTime), DefaultColumnWidths.DeviceUtcTime, false);
            dialogSettings.Register("Synced", DefaultColumnWidths.Synced, false);
            dialogSettings.Register("TimeToNextSync", DefaultColumnWidths.TimeToNextSync, false);
            // This column uses a fixed width of 80 instead of an entry from DefaultColumnWidths.
            dialogSettings.Register(nameof(DeviceNtpSettingsDto.OptOutAutomaticTimeZone), 80, false);
            return dialogSettings;
        }
    }
}

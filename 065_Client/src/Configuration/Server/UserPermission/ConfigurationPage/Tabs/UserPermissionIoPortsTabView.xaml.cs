/*
 * Code-behind for the I/O ports permission tab. It initializes the XAML component and exposes one
 * static column-settings object, obtained per type from DialogSettingsFactory using the factory
 * method below.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    public partial class UserPermissionIoPortsTabView
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<UserPermissionIoPortsTabView>(CreateColumnSettings);

        public UserPermissionIoPortsTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers the five grid column keys in order, each with its default width from
        /// DefaultColumnWidths and the same true flag.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("PortIcon", DefaultColumnWidths.IOPortIcon, true);
            settings.Register("PortName", DefaultColumnWidths.IOPortName, true);
            settings.Register("PortAccess", DefaultColumnWidths.IOPortAccessPrivilege, true);
            settings.Register("PortRead", DefaultColumnWidths.IOPortReadPrivilege, true);
            settings.Register("PortWrite", DefaultColumnWidths.IOPortWritePrivilege, true);
            return settings;
        }
    }
}

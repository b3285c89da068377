/*
 * Code-behind for the plugins configuration view, which exposes the grid's column settings through
 * a static property. The property is obtained from DialogSettingsFactory using a callback that
 * registers five columns with their default widths.
 */
using Client.Configuration.Application.Settings.DialogConfiguration;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Server.Plugins
{
    /// <summary>
    /// Interaction logic for PluginsConfigurationView.xaml
    /// </summary>
    public partial class PluginsConfigurationView : UserControl
    {
        /// <summary>
        /// GetColumnSettings is passed as a method group, so the factory decides when to build the
        /// settings, and the static property holds the result for the life of the type.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<PluginsConfigurationView>(GetColumnSettings);

        public PluginsConfigurationView()
        {
            InitializeComponent();
        }

        private static DialogSettings GetColumnSettings()
        {
            var columnSettings = new DialogSettings();

            // Each column is registered under a key with its default width, and all five pass
            // forceRefreshPersistedSettings as true.
            columnSettings.Register("Name", DefaultColumnWidths.PluginName, forceRefreshPersistedSettings: true);
            columnSettings.Register("Version", DefaultColumnWidths.PluginVersion, forceRefreshPersistedSettings: true);
            columnSettings.Register("Status", DefaultColumnWidths.PluginStatus, forceRefreshPersistedSettings: true);
            columnSettings.Register("Verified", DefaultColumnWidths.PluginVerified, forceRefreshPersistedSettings: true);
            columnSettings.Register("ServerName", DefaultColumnWidths.ServerName, forceRefreshPersistedSettings: true);

            return columnSettings;
        }
    }
}

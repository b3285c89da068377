/*
 * Backs the external data management view and publishes a static column settings object for it,
 * which DialogSettingsFactory.Acquire produces for this view type with GetColumnSettings passed in
 * as the builder of its defaults.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Devices.ExternalDataManagement
{
    /// <summary>
    /// Interaction logic for ExternalDataManagementView.xaml
    /// </summary>
    public partial class ExternalDataManagementView : UserControl
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ExternalDataManagementView>(GetColumnSettings);
        
        public ExternalDataManagementView()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Registers five columns in this order: Name, SourceKey, ViewName, ComponentName and
        /// ServerName. Each gets its default width from Private.DefaultColumnWidths and the flag
        /// true, and the Name column takes the SourceName width.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var columnSettings = new DialogSettings();
            columnSettings.Register("Name", Private.DefaultColumnWidths.SourceName, true);
            columnSettings.Register("SourceKey", Private.DefaultColumnWidths.SourceKey, true);
            columnSettings.Register("ViewName", Private.DefaultColumnWidths.ViewName, true);
            columnSettings.Register("ComponentName", Private.DefaultColumnWidths.ComponentName, true);
            columnSettings.Register("ServerName", Private.DefaultColumnWidths.ServerName, true);
            return columnSettings;
        }
    }
}

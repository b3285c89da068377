using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.General.Acm
{
    public partial class ServerConfigurationView : UserControl
    {
        /// <summary>
        /// Column widths are registered once per type, keyed by the view type, so every instance of
        /// this view shares the same settings object.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ServerConfigurationView>(CreateColumnSettings);
        
        public ServerConfigurationView()
        {
            InitializeComponent();
        }

        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            // Columns are keyed by the property names of the older SmtpServerInfo list item, kept as
            // literal keys so the stored widths still apply.
            settings.Register("Address", DefaultColumnWidths.SmtpServerName);
            settings.Register("Ssl", 80.0);
            settings.Register("Authentication", 140.0);

            return settings;
        }
    }
}

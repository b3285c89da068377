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
            // Columns are keyed by the property names of SmtpServerInfo, so renaming one of those
            // properties changes which stored width applies.
            settings.Register(name: nameof(SmtpServerInfo.Address), width: DefaultColumnWidths.SmtpServerName);
            settings.Register(name: nameof(SmtpServerInfo.Ssl), width: 80.0);
            settings.Register(name: nameof(SmtpServerInfo.Authentication), width: 140.0);

            return settings;
        }
    }
}

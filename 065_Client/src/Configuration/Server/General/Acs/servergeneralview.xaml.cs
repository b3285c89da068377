/*
 * Code-behind for the server general view. It only initializes the XAML and exposes static column
 * settings, which it gets from DialogSettingsFactory for this view type, with CreateColumnSettings
 * as the builder.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Server.General.Acs;
using Client.Properties;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.General.Acs
{
    using static DefaultColumnWidths;
    /// <summary>
    /// Interaction logic for ServerGeneralView.xaml
    /// </summary>
    public partial class ServerGeneralView : UserControl
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ServerGeneralView>(CreateColumnSettings);

        private static DialogSettings CreateColumnSettings()
        {
            DialogSettings settings = new DialogSettings();

            // Address reuses the shared SmtpServerName width from DefaultColumnWidths, while Ssl
            // and Authentication get fixed widths of 80 and 140.
            settings.Register("Address", SmtpServerName, true);
            settings.Register("Ssl", 80, true);
            settings.Register("Authentication", 140, true);

            return settings;
        }

        public ServerGeneralView()
        {
            InitializeComponent();
        }
    }
}

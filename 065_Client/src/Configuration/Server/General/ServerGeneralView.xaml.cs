using System.Windows.Controls;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Server.General
{
    /// <summary>
    /// Interaction logic for ServerGeneralView.xaml
    /// </summary>
    public partial class ServerGeneralView : UserControl
    {
        /// <summary>
        /// Acquired once per view type through a static property, so every instance shares the same
        /// column settings.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ServerGeneralView>(CreateColumnSettings);

        public ServerGeneralView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Default widths for the mail server list columns.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Address", 240, true);
            // Literal keys: the stored widths keep the column names of the older SmtpServer list item.
            settings.Register("TLS", 120, true);
            settings.Register("Authentication", 120, true);
            settings.Register("SenderEmail", 240, true);
            return settings;
        }
    }
}

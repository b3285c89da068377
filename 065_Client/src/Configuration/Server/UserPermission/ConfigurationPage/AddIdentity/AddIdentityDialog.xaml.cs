/*
 * Code-behind for a resizable WPF dialog whose column settings are exposed to its markup through
 * the Settings dependency property. The settings come from DialogSettingsFactory, which is handed
 * CreateColumnSettings to build them, and resizing is set up once the window has loaded.
 */
using System.Windows;
using Telvonex.UI;
using Client.Configuration.Application.Settings.DialogConfiguration;
using DialogSettings = Client.Configuration.Application.Settings.DialogConfiguration.DialogSettings;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.AddIdentity
{
    public partial class AddIdentityDialog
    {
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings", typeof(IDialogSettings), typeof(AddIdentityDialog));

        public AddIdentityDialog()
        {
            // Settings is assigned before InitializeComponent, so the markup already finds a value
            // when it is loaded.
            Settings = DialogSettingsFactory.Acquire<AddIdentityDialog>(CreateColumnSettings);
            InitializeComponent();
        }

        public IDialogSettings Settings
        {
            get => (IDialogSettings)GetValue(SettingsProperty);
            private set => SetValue(SettingsProperty, value);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }

        /// <summary>
        /// Passed to Acquire as the builder of the default settings; it registers the Name and
        /// Details columns with their default widths.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register(
                "Name", DefaultColumnWidths.IdentityName, true);
            settings.Register(
                "Details", DefaultColumnWidths.IdentityDetails, true);

            return settings;
        }
    }
}

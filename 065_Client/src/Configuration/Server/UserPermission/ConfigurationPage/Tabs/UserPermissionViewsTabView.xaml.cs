/*
 * Code-behind for the views permission tab. It loads the XAML component and exposes a static
 * column-settings object acquired per type, whose factory registers the single ViewName column
 * with its default width.
 */
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs
{
    public partial class UserPermissionViewsTabView
    {
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<UserPermissionViewsTabView>(CreateColumnSettings);

        public UserPermissionViewsTabView()
        {
            InitializeComponent();
        }

        private static DialogSettings CreateColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("ViewName", DefaultColumnWidths.ViewName, true);
            return settings;
        }
    }
}

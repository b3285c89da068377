/*
 * Code-behind for a server-list control. The static dialog settings come from the settings
 * factory, which is given CreateDialogSettings to build them. Those settings register four
 * columns, each with a default width: name, primary-server flag, address and status. A
 * double-click handler on list items marks the event handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.Behaviors;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Servers.Private
{
    /// <summary>
    /// Interaction logic for ManageServersControl.xaml
    /// </summary>
    internal partial class ManageServersControl : UserControl
    {
        private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<ManageServersControl>(CreateDialogSettings);

        public ManageServersControl()
        {
            InitializeComponent();
        }

        public static IDialogSettings Settings => settings;

        /// <summary>
        /// Because Handled is set, elements further along the routed event's path see the
        /// double-click only if they listen for already-handled events.
        /// </summary>
        private void ListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private static DialogSettings CreateDialogSettings()
        {
            var settings = new DialogSettings();
            // Each Register call takes a column key, its default width and a flag, which is true
            // for all four columns.
            settings.Register("Name", DefaultColumnWidths.ServerName, true);
            settings.Register("IsPrimaryServer", DefaultColumnWidths.ServerIsPrimaryServer, true);
            settings.Register("Uri", DefaultColumnWidths.ServerAddress, true);
            settings.Register("Status", DefaultColumnWidths.ServerStatusCode, true);
            return settings;
        }
    }
}

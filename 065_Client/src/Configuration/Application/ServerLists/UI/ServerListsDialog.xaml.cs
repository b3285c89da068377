/*
 * Code-behind for the server lists dialog. It provides the column width settings, makes the window
 * resizable on load and lifts the list and text size caps. It also hands its DataContext to the
 * content and stops item double-clicks from travelling further.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;

namespace Client.Configuration.Application.ServerLists.UI
{
    public partial class ServerListsDialog
    {
        /// <summary>
        /// Acquired once per dialog type, with GetColumnSettings passed as the factory for the
        /// column entries.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ServerListsDialog>(GetColumnSettings);

        public ServerListsDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            // Limits are lifted after resizing is set up, so the list and the description can grow
            // with the window.
            ServerLists.MaxHeight = double.PositiveInfinity;
            ServersDescriptionTextBlock.MaxWidth = double.PositiveInfinity;

            ((FrameworkElement)Content).DataContext = DataContext;
        }

        private void ListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the double-click handled stops it from reaching handlers further up the
            // element tree.
            e.Handled = true;
        }

        /// <summary>
        /// Every row is a saved list, the last one too, so any row may stay selected.
        /// </summary>
        private void ServerLists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            // Both columns are keyed by name and start at their default widths.
            settings.Register("ServerName", DefaultColumnWidths.ServerListDialogServerName, true);
            settings.Register("ServerAddress", DefaultColumnWidths.ServerListDialogServerAddress, true);
            return settings;
        }
    }
}

/*
 * Shows the log list tab, and shows its server column only while the server information service
 * reports more than one server. Column widths and visibility come from static dialog settings
 * built by CreateColumnSettings and exposed through Settings. OnLoaded subscribes to the service's
 * server added and removed events and sets the column's visibility at once. OnUnloaded removes
 * those handlers, and the loaded flag stops repeated load or unload events from adding or removing
 * them twice.
 */
namespace Client.Logs.LogTab
{
    using System.Windows;
    using System.Windows.Controls;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication;

    using Client.Configuration.Application.Settings.DialogConfiguration;

    /// <summary>
    /// Interaction logic for LogTabView.xaml
    /// </summary>
    public partial class LogTabView : UserControl
    {
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<LogTabView>(CreateColumnSettings);

        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// True from a handled load until the next handled unload, so each handler is attached at
        /// most once.
        /// </summary>
        private bool loaded = false;

        public LogTabView()
        {
            // Each new view acquires the settings again, which replaces the static value that
            // Settings returns for every instance.
            settings = DialogSettingsFactory.Acquire<LogTabView>(CreateColumnSettings);
            InitializeComponent();
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
        }

        #region Dialog settings

        /// <summary>
        /// Configured dialog settings which contain column widths and visibility for the columns
        /// in the log list.
        /// </summary>
        public static IDialogSettings Settings
        {
            get
            {
                return settings;
            }
        }

        private static DialogSettings CreateColumnSettings()
        {
            var columnSettings = new DialogSettings();

            // Eight columns are registered with default widths, each with the flag set to true;
            // LogGroup reuses the category width and Windows reuses the domain-and-user width.
            columnSettings.Register("Time", DefaultColumnWidths.DateAndTime, true);
            columnSettings.Register("Description", DefaultColumnWidths.AggregatedLogsDescription, true);
            columnSettings.Register("Category", DefaultColumnWidths.Category, true);
            columnSettings.Register("Server", DefaultColumnWidths.ServerName, true);
            columnSettings.Register("LogGroup", DefaultColumnWidths.Category, true);
            columnSettings.Register("User", DefaultColumnWidths.DomainAndUserNames, true);
            columnSettings.Register("Computer", DefaultColumnWidths.ComputerName, true);
            columnSettings.Register("Windows", DefaultColumnWidths.DomainAndUserNames, true);

            return columnSettings;
        }

        #endregion

        #region EventHandlers

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            // Recomputed on every add or remove: one server hides the column and two or more show
            // it. The order behavior then updates its columns to match.
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            listViewOrderBehavior.UpdateColumns();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (loaded)
            {
                return;
            }

            loaded = true;

            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

            // Set here as well, because the server count may have changed while no handler was
            // attached.
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                return;
            }

            loaded = false;

            serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
        }

        #endregion
    }
}

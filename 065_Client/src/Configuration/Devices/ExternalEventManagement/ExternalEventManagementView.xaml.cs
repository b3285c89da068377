/*
 * Code-behind for a list view of external event sources, with four columns whose default widths
 * and flags are stored in shared dialog settings. It shows the server column only while the server
 * information service reports more than one server. On load it subscribes to server added and
 * removed events, and on unload it unsubscribes, so that column keeps up with the server count.
 * The loaded flag pairs the two handlers so each subscription is added and removed once.
 */
namespace Client.Configuration.Devices.ExternalEventManagement
{
    using System.Windows;
    using System.Windows.Controls;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.DependencyInjection;
    using Client.Common.UI.UIHelpers.ListViewOrder;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Configuration.Devices.ExternalEventManagement.Private;

    /// <summary>
    /// Interaction logic for ExternalEventManagementView.xaml
    /// </summary>
    public partial class ExternalEventManagementView
    {
        /// <summary>
        /// Resolved once in the constructor and shared by the load, unload and server-change
        /// handlers.
        /// </summary>
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// True between a handled load and the next unload; it keeps a repeated Loaded event from
        /// subscribing the same handler twice.
        /// </summary>
        private bool loaded;

        public ExternalEventManagementView()
        {
            this.InitializeComponent();
            this.serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
        }

        /// <summary>
        /// Built once per type from GetColumnSettings and shared by every instance of this view.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<ExternalEventManagementView>(GetColumnSettings);

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Name", DefaultColumnWidths.SourceName, true);
            settings.Register("SourceKey", DefaultColumnWidths.SourceKey, true);
            settings.Register("ViewName", DefaultColumnWidths.ViewName, true);
            settings.Register("ServerName", DefaultColumnWidths.ServerName, true);
            return settings;
        }

        /// <summary>
        /// Runs for both added and removed servers: it recomputes the column's visibility, then
        /// asks the ordering behavior to refresh its columns.
        /// </summary>
        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
            this.listViewOrderBehavior.UpdateColumns();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.loaded)
            {
                return;
            }

            this.loaded = true;
            this.serverInformationService.ServerAdded += this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved += this.HandleNumberOfServersChanged;
            // Sets the starting visibility, because the change handler only runs on later
            // additions or removals.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!this.loaded)
            {
                return;
            }

            this.loaded = false;
            this.serverInformationService.ServerAdded -= this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved -= this.HandleNumberOfServersChanged;
        }
    }
}

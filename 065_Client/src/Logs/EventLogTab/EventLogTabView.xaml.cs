/*
 * Code-behind for the event log tab that shows the Server column only while more than one server
 * is known. It keeps that column in step by listening for servers being added and removed, from
 * the view's Loaded event until its Unloaded event. Column settings for the four columns are
 * shared through a static property.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Logs.EventLogTab
{
    /// <summary>
    /// Interaction logic for EventLogTabView.xaml
    /// </summary>
    public partial class EventLogTabView
    {
        /// <summary>
        /// Shared column settings, acquired from the factory with CreateColumnSettings as the
        /// builder; each constructor call acquires them again and replaces this field.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<EventLogTabView>(CreateColumnSettings);
        private readonly IServerInformationService serverInformationService;
        private bool loaded;

        public EventLogTabView()
        {
            settings = DialogSettingsFactory.Acquire<EventLogTabView>(CreateColumnSettings);
            this.InitializeComponent();
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
        }

        public static IDialogSettings Settings => settings;

        /// <summary>
        /// Registers Time, Description, Category and Server with their default widths, passing true
        /// as the third argument for every column.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var result = new DialogSettings();
            result.Register("Time", DefaultColumnWidths.DateAndTime, true);
            result.Register("Description", DefaultColumnWidths.EventDescription, true);
            result.Register("Category", DefaultColumnWidths.Category, true);
            result.Register("Server", DefaultColumnWidths.ServerName, true);
            return result;
        }

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            // Recomputes the Server column's visibility after each add or remove, then asks the
            // order behavior to update its columns so it sees the change.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
            this.listViewOrderBehavior.UpdateColumns();
        }

        private void EventLogTabView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised more than once, so the flag keeps the handlers from being
            // subscribed twice.
            if (this.loaded)
            {
                return;
            }

            this.loaded = true;
            this.serverInformationService.ServerAdded += this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved += this.HandleNumberOfServersChanged;
            // Sets visibility right away, because no server event may arrive until the server
            // count changes.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
        }

        private void EventLogTabView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes only when subscribed, pairing each Unloaded with one earlier Loaded.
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

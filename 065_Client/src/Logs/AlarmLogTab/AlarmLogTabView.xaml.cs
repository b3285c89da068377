/*
 * Shows the alarm log's server column only while the server information service reports more than
 * one server, and keeps that current while the view is loaded. Loading subscribes to server added
 * and removed events and sets the column's visibility at once. Unloading drops those
 * subscriptions, and the loaded flag keeps the two steps paired. Column defaults come from
 * CreateColumnSettings and are shared through the static Settings property.
 */
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Logs.AlarmLogTab
{
    public partial class AlarmLogTabView
    {
        private static IDialogSettings settings =
            DialogSettingsFactory.Acquire<AlarmLogTabView>(CreateColumnSettings);

        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// True between a handled Loaded and the next Unloaded, since WPF can raise Loaded more
        /// than once without an Unloaded in between.
        /// </summary>
        private bool loaded;

        public AlarmLogTabView()
        {
            settings = DialogSettingsFactory.Acquire<AlarmLogTabView>(CreateColumnSettings);
            InitializeComponent();
            serverInformationService = ServiceLocator.Get<IServerInformationService>();
        }

        public static IDialogSettings Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// Registers four column keys with their default widths; the keys are the column names the
        /// settings are looked up by.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var dialogSettings = new DialogSettings();

            dialogSettings.Register("Time", DefaultColumnWidths.DateAndTime);
            dialogSettings.Register("Title", DefaultColumnWidths.EventTitle);
            dialogSettings.Register("Description", DefaultColumnWidths.EventDescription);
            dialogSettings.Register("Server", DefaultColumnWidths.ServerName);

            return dialogSettings;
        }

        /// <summary>
        /// Serves both add and remove events, recomputing visibility from the current server count
        /// rather than the event data.
        /// </summary>
        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            listViewOrderBehavior.UpdateColumns();
        }

        private void AlarmLogTabView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Skipping a repeated Loaded stops handlers being attached twice, which would run each
            // update twice.
            if (loaded)
            {
                return;
            }

            loaded = true;
            SubscribeToEvents();
        }

        private void AlarmLogTabView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                return;
            }

            loaded = false;
            UnsubscribeFromEvents();
        }

        private void UnsubscribeFromEvents()
        {
            serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
        }

        private void SubscribeToEvents()
        {
            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;
            // Sets visibility now, because the server count may have changed while the view was
            // unloaded and unsubscribed.
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
        }
    }
}

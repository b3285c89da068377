/*
 * Code-behind for the event search side bar, which keeps the server column of its result list
 * visible only while more than one server is known. Loaded subscribes to the server added and
 * removed events, and Unloaded detaches them again. Both handlers are guarded by the loaded flag,
 * so a repeated Loaded or Unloaded never adds a second subscription or removes one that was not
 * made.
 */
using Client.Common.UI.UIHelpers.ListViewOrder;
using System.Windows;
using System.Windows.Controls;

using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;


namespace Client.Recordings.EventSearch.Private
{
    public partial class EventSearchSideBar : UserControl
    {
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// True between a handled Loaded and the next Unloaded; it pairs each subscription with
        /// exactly one unsubscription.
        /// </summary>
        private bool loaded;

        public EventSearchSideBar()
        {
            InitializeComponent();

            // The service is resolved from the container at construction, so it is available
            // before the control is first loaded.
            serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
        }

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            // The list order behavior is told to refresh after each visibility change so that its
            // column set matches the columns now shown.
            listViewOrderBehavior.UpdateColumns();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, for example when the control is re-parented,
            // and without this guard each call would add another handler.
            if (loaded)
            {
                return;
            }

            loaded = true;
            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

            // Sets the initial visibility, because servers added before loading raised no event
            // this control saw.
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                return;
            }

            loaded = false;
            // Detaching on unload stops the long-lived service from holding this control and
            // updating it after it leaves the tree.
            serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
        }
    }
}

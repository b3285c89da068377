/*
 * Code-behind for the jobs list view, which shows the server column only while more than one
 * server is known and keeps that in step as servers come and go. The constructor resolves the
 * server information service outside design mode. OnLoaded subscribes to server added and removed
 * events and sets the column's visibility once. OnUnloaded undoes the subscription, and
 * GetColumnSettings supplies the registered columns with their default widths.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Common.UI.UIHelpers.ListViewOrder;

namespace Client.Application.Jobs
{
    /// <summary>
    /// Interaction logic for JobsView.xaml.
    /// </summary>
    public partial class JobsView : UserControl
    {
        /// <summary>
        /// Static, so every instance of the view shares one settings object built from
        /// GetColumnSettings.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<JobsView>(GetColumnSettings);

        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Guards subscription state, since WPF can raise Loaded and Unloaded more than once;
        /// handlers are attached and detached only once per load.
        /// </summary>
        private bool isLoaded = false;

        public JobsView()
        {
            // In the designer no service is resolved and the field stays null; OnLoaded's
            // design-mode check keeps it from being used.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                serverInformationService = ServiceLocator.Get<IServerInformationService>();
            }
            InitializeComponent();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoaded || DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;

            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);

            isLoaded = true;
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                return;
            }

            // Detaching here stops the service's events from reaching a view that is no longer
            // loaded.
            serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;

            isLoaded = false;
        }

        void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            // The column order is updated after the visibility changes.
            ListViewOrderBehavior.UpdateColumns();
        }

        static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Name", DefaultColumnWidths.JobName, true);
            settings.Register("StartTime", DefaultColumnWidths.DateAndTime, true);
            settings.Register("Message", DefaultColumnWidths.JobMessage, true);
            settings.Register("Progress", DefaultColumnWidths.JobProgress, true);
            settings.Register("Owner", DefaultColumnWidths.JobOwner, true);
            settings.Register("ServerName", DefaultColumnWidths.ServerName, true);

            return settings;
        }
    }
}

/*
 * A WPF control that lists tasks with column defaults shared by every instance and shows the
 * server column only when more than one server is known. On Loaded it sets that column's
 * visibility and subscribes to server added and removed events so it can update the visibility,
 * and on Unloaded it unsubscribes. The isLoaded flag pairs the two so handlers are attached at
 * most once, even when Loaded fires again. In design mode no service is resolved and both handlers
 * return early.
 */
namespace Client.Application.Tasks
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    using Client.Configuration.Application.Settings.DialogConfiguration;

    using WindowsClientApi.Common.LongRunning;
    using Client.Common.UI.UIHelpers.ListViewOrder;

    /// <summary>
    /// UI to display list of tasks.
    /// </summary>
    public partial class TaskListControl : UserControl
    {
        /// <summary>
        /// Static, so the settings are acquired once for the type; GetColumnSettings is passed as a
        /// delegate and the factory decides when to build the defaults.
        /// </summary>
        private static IDialogSettings settings =
            DialogSettingsFactory.Acquire<TaskListControl>(GetColumnSettings);

        private readonly IServerInformationService serverInformationService;
        private bool isLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskListControl" /> class.
        /// </summary>
        public TaskListControl()
        {
            // In the designer the service stays null, which is safe only because the Loaded and
            // Unloaded handlers never reach it there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
            }

            this.InitializeComponent();
        }

        /// <summary>
        /// Gets Settings.
        /// </summary>
        public static IDialogSettings Settings => settings;

        private static DialogSettings GetColumnSettings()
        {
            var result = new DialogSettings();
            result.Register("Task", DefaultColumnWidths.TaskName);
            result.Register("Status", DefaultColumnWidths.TaskStatus);
            result.Register("Start", DefaultColumnWidths.DateAndTime);
            result.Register("Owner", DefaultColumnWidths.TaskOwner);
            result.Register("Progress", DefaultColumnWidths.TaskProgress);
            result.Register("ServerName", DefaultColumnWidths.ServerName);
            return result;
        }

        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            // Runs after every add or remove, so going from two servers to one hides the column
            // and adding a second shows it again.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
            this.listViewOrderBehavior.UpdateColumns();
        }

        private void TasklistControlLoaded(object sender, RoutedEventArgs e)
        {
            if (this.isLoaded || DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.serverInformationService.ServerAdded += this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved += this.HandleNumberOfServersChanged;
            // The initial state is set here because the add and remove events only report later
            // changes.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);

            this.isLoaded = true;
        }

        /// <summary>
        /// TaskListControl unloaded eventhandler.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void TaskListControlUnloaded(object sender, RoutedEventArgs e)
        {
            // Without a matching Loaded, as in design mode, there are no handlers to detach.
            if (!this.isLoaded)
            {
                return;
            }

            this.serverInformationService.ServerAdded -= this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved -= this.HandleNumberOfServersChanged;

            // Clearing the flag lets a later Loaded subscribe again when the control is shown once
            // more.
            this.isLoaded = false;
        }
    }
}

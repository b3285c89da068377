namespace Client.Application.Alarms.Private.UI
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Common.Cache;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Client.Configuration.Server.UserPermission;
    using Client.Application.Alarms.Private.UI.Commands;

    /// <summary>
    /// Class containing the Toolbar buttons
    /// </summary>
    public class AlarmLogControlToolBarViewModel : ViewModelBase, IAlarmLogControlToolBarViewModel, Telvonex.UI.IHelpSource
    {
        /// <summary>
        /// The play recordings command
        /// </summary>
        private readonly IPlayRecordingsCommand playRecordingsCommand;

        /// <summary>
        /// The acknowledge alarms command
        /// </summary>
        private readonly IAcknowledgeAlarmsCommand acknowledgeAlarmsCommand;

        private readonly IRemoveAlarmsCommand removeAlarmsCommand;

        private readonly IAlarmProcedureCommand alarmProcedureCommand;

        /// <summary>
        /// The server information service
        /// </summary>
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// The cache service
        /// </summary>
        private readonly ICacheService cacheService;
        private readonly IAlarmControlSettings alarmControlSettings;

        /// <summary>
        /// Each command is built through a factory that receives this view model as its host, which
        /// is why the commands are created only after the fields they might touch are assigned.
        /// </summary>
        public AlarmLogControlToolBarViewModel(
            Func<IViewModelBase, IPlayRecordingsCommand> playRecordingsCommandProvider,
            Func<IViewModelBase, IAcknowledgeAlarmsCommand> acknowledgeAlarmsCommandProvider,
            Func<IViewModelBase, IRemoveAlarmsCommand> removeAlarmsCommandProvider,
            Func<IViewModelBase, IAlarmProcedureCommand> alarmProcedureCommandProvider,
            IServerInformationService serverInformationService,
            ICacheService cacheService,
            IAlarmControlSettings alarmControlSettings)
        {
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.alarmControlSettings = alarmControlSettings;

            this.playRecordingsCommand = playRecordingsCommandProvider(this);
            this.acknowledgeAlarmsCommand = acknowledgeAlarmsCommandProvider(this);
            this.removeAlarmsCommand = removeAlarmsCommandProvider(this);
            this.alarmProcedureCommand = alarmProcedureCommandProvider(this);

            // Sets an initial visibility before any flush events are subscribed, so the button
            // state is defined even if the view never loads.
            UpdateRecordingsVisibility();
        }

        /// <summary>
        /// Gets the play recordings command.
        /// </summary>
        public ICommand PlayRecordingsCommand => this.playRecordingsCommand;

        /// <summary>
        /// Gets the acknowledge alarms command.
        /// </summary>
        public ICommand AcknowledgeAlarmsCommand => this.acknowledgeAlarmsCommand;

        public ICommand RemoveAlarmsCommand => removeAlarmsCommand;

        public ICommand AlarmProcedureCommand => alarmProcedureCommand;

        /// <summary>
        /// Gets the recordings identification visibility.
        /// </summary>
        public Visibility RecordingsPermissionVisibility
        {
            get => this.Property(() => RecordingsPermissionVisibility);
            private set => this.Property(() => RecordingsPermissionVisibility, value);
        }

        /// <summary>
        /// Read once per binding and never raised as changed, so a change to the setting after
        /// binding is not reflected.
        /// </summary>
        public Visibility AlarmProcedureVisibility => alarmControlSettings.IsAlarmProcedureSupported ? Visibility.Visible : Visibility.Collapsed;

        public string HelpIdentifier => "AlarmsAndTasks";

        /// <summary>
        /// This method is called when the view model has been loaded.
        /// </summary>
        public override void OnLoaded()
        {
            // Subscriptions are made on load and mirrored exactly on unload; any handler added
            // here must also be removed in OnUnloaded, or caches keep this view model alive.
            this.serverInformationService.ServerAdded += this.HandleServerAdded;
            this.serverInformationService.ServerRemoving += this.HandleServerRemoving;
            // Only servers known at load time are hooked here; servers added later are hooked in
            // HandleServerAdded.
            foreach (var serverId in this.serverInformationService.GetAllServerIds())
            {
                this.cacheService.GetCache<IUserPermissionCache>(serverId).FlushPerformed += this.UserPermissionsFlushed;
            }

            this.UpdateRecordingsVisibility();
            base.OnLoaded();
        }

        /// <summary>
        /// This method is called when the view model has been unloaded.
        /// </summary>
        public override void OnUnloaded()
        {
            this.serverInformationService.ServerAdded -= this.HandleServerAdded;
            this.serverInformationService.ServerRemoving -= this.HandleServerRemoving;
            // Unhooks the servers present now, which matches load-time hooks plus later additions
            // minus servers already unhooked while being removed.
            foreach (var serverId in this.serverInformationService.GetAllServerIds())
            {
                this.cacheService.GetCache<IUserPermissionCache>(serverId).FlushPerformed -= this.UserPermissionsFlushed;
            }

            base.OnUnloaded();
        }

        /// <summary>
        /// Adds the handlers.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">An object containing event data.</param>
        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                this.cacheService.GetCache<IUserPermissionCache>(serverId).FlushPerformed += this.UserPermissionsFlushed;
            }

            this.UpdateRecordingsVisibility();
        }

        /// <summary>
        /// Removes the handlers.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">An object containing event data.</param>
        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            foreach (var serverId in e.ServerIds)
            {
                this.cacheService.GetCache<IUserPermissionCache>(serverId).FlushPerformed -= this.UserPermissionsFlushed;
            }

            // Recomputed here although the removed server's cache may still be counted until it is
            // actually dropped.
            this.UpdateRecordingsVisibility();
        }

        /// <summary>
        /// Called when user permissions have been flushed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The flushed event arguments.
        /// </param>
        private void UserPermissionsFlushed(object sender, EventArgs e)
        {
            this.UpdateRecordingsVisibility();
        }

        /// <summary>
        /// Updates the recordings visibility.
        /// </summary>
        private void UpdateRecordingsVisibility()
        {
            // Visible when the setting allows recordings and at least one server grants recorded
            // video access; with no servers, Any returns false and the button collapses.
            var anyPermissionsSet = alarmControlSettings.IsAlarmRecordingSupported && this.cacheService.GetAllCaches<IUserPermissionCache>().Any(cache => cache.Permissions.CanAccessRecordedVideo);
            this.RecordingsPermissionVisibility = anyPermissionsSet ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}

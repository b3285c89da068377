/*
 * Gives one server's rule configuration a way to create the task objects that get, add, update and
 * remove schedule configurations, each bound to that server's RemoteServer. It also listens for
 * schedule-flush messages addressed to this server only and re-raises them as FlushRequired.
 * UpdateScheduleConfigurationsTask sends a single schedule through the schedule facade and keeps
 * the list that the server returns.
 */
namespace Client.Configuration.Rules.RuleHandling.Communication
{
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Schedule;
    using System;
    using System.Collections.Generic;

    public class ScheduleConfigurationsService : ServiceBase
    {       
        private readonly ServerId serverId;

        public ScheduleConfigurationsService(IRemoteServer remoteServer, IEventMessenger eventMessenger)
            : base(remoteServer)
        {
            // An empty handler is attached so that raising FlushRequired never finds it null, even
            // when nobody has subscribed.
            FlushRequired += delegate { };
            this.serverId = remoteServer.ServerId;
            // The filter compares each message's ServerId with the id stored just above, so flush
            // messages for other servers never reach OnFlushRequired.
            eventMessenger.Subscribe<ScheduleFlushRequiredEventArgs>(OnFlushRequired, e => e.ServerId == this.serverId);
        }

        /// <summary>
        /// Event fired when a unsaved schedule is loaded by another client, then user should be notified that this configuration can not be saved since it is not valid anymore
        /// </summary>       
        public event EventHandler FlushRequired;

        public RemoveScheduleConfigurationsTask CreateRemoveScheduleConfigurationTask(IList<ScheduleConfigurationDto> schedules)
        {
            return new RemoveScheduleConfigurationsTask(this.RemoteServer, schedules);
        }

        public GetScheduleConfigurationsTask CreateGetScheduleConfigurationsTask()
        {
            return new GetScheduleConfigurationsTask(this.RemoteServer);
        }

        public UpdateScheduleConfigurationsTask CreateUpdateScheduleConfigurationsTask(ScheduleConfigurationDto schedule)
        {
            return new UpdateScheduleConfigurationsTask(
                this.RemoteServer,
                schedule);
        }

        public AddScheduleConfigurationTask CreateAddScheduleConfigurationTask(ScheduleConfigurationDto schedule)
        {
            return new AddScheduleConfigurationTask(this.RemoteServer, schedule);
        }

        /// <summary>
        /// The incoming args are only used to filter; subscribers receive EventArgs.Empty, and the
        /// server id appears only in the log line.
        /// </summary>
        protected virtual void OnFlushRequired(ScheduleFlushRequiredEventArgs e)
        {
            Log.Debug("OnFlushRequired - " + this.serverId);
            this.FlushRequired(this, EventArgs.Empty);
        }
    }

    public class UpdateScheduleConfigurationsTask : AsyncTask
    {
        private ScheduleConfigurationDto schedule;

        internal UpdateScheduleConfigurationsTask(IRemoteServer remoteServer, ScheduleConfigurationDto schedule)
            : base(remoteServer)
        {
            // A null schedule is rejected when the task is constructed, before any remote call is
            // made.
            if (schedule == null)
            {
                throw new ArgumentNullException("schedule");
            }

            this.schedule = schedule;
            this.IsCancelSupported = false;
        }

        /// <summary>
        /// This is null until the worker has completed the update.
        /// </summary>
        public IList<ScheduleConfigurationDto> ScheduleConfigurations { get; private set; }

        protected override Telvonex.UI.Modules.Progress.AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // The facade proxy is disposed when the using block ends, whichever return path is
            // taken.
            using (var proxy = this.RemoteServer.GetFacade<IScheduleConfigurationsFacade>())
            {
                // Progress is posted as 0 before the blocking update call, because no finer
                // progress is reported.
                this.PostProgress(0);

                // we cannot cancel an update. the request has been sent to the database server on completion.
                this.ScheduleConfigurations = proxy.Service.UpdateScheduleConfiguration(this.schedule);

                // The update has already been applied by this point, so a pending cancel only
                // changes the flag in the completion args, not the server's data.
                return this.IsCancelPending ? new Telvonex.UI.Modules.Progress.AsyncTaskCompletedEventArgs(null, true, this) : new Telvonex.UI.Modules.Progress.AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
    }
}

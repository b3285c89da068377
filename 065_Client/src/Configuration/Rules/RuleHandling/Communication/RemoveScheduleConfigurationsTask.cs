/*
 * Removes a set of schedule configurations on the server and stores the list the server returns in
 * ScheduleConfigurations. The task cannot be cancelled, and its time estimate grows with the
 * number of schedules.
 */
namespace Client.Configuration.Rules.RuleHandling.Communication
{
    using System;
    using System.Collections.Generic;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Services.RuleHandling.Schedule;

    public class RemoveScheduleConfigurationsTask : AsyncTask
    {
        private IList<ScheduleConfigurationDto> removedSchedules;

        internal RemoveScheduleConfigurationsTask(IRemoteServer remoteServer, IList<ScheduleConfigurationDto> schedules)
            : base(remoteServer)
        {
            // The caller's list is kept by reference, not copied, so changing it before the worker
            // runs changes what is removed.
            this.removedSchedules = schedules;
            this.IsCancelSupported = false;
            // The estimate is 10 ms plus 500 ms per schedule, so four schedules give 2010 ms; a
            // null list fails here at Count.
            this.EstimatedDuration = TimeSpan.FromMilliseconds(10 + (500 * schedules.Count));
        }

        public IList<ScheduleConfigurationDto> ScheduleConfigurations { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IScheduleConfigurationsFacade> serviceHelper = this.RemoteServer.GetFacade<IScheduleConfigurationsFacade>())
            {
                this.PostProgress(0);

                this.ScheduleConfigurations = serviceHelper.Service.RemoveScheduleConfigurations(this.removedSchedules);

                if (this.IsCancelPending == false)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }

                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}

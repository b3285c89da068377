/*
 * Sends a scheduled export configuration to the server and keeps the outcome the server reports in
 * Result. The configuration must not be null, and the constructor switches cancellation off for
 * this task.
 */
namespace Client.Configuration.Cameras.ScheduledExport.Communication
{
    using System;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Video.Recording;

    public class UpdateScheduledExportTask : AsyncTask
    {
        private ScheduledExportConfigurationDto schedule;

        internal UpdateScheduledExportTask(IRemoteServer remoteServer, ScheduledExportConfigurationDto schedule)
            : base(remoteServer)
        {
            if (schedule == null)
            {
                throw new ArgumentNullException("schedule");
            }

            this.schedule = schedule;
            this.IsCancelSupported = false;
        }

        public ScheduledExportConfigurationResult Result { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IScheduledExportFacade> serviceHelper = this.RemoteServer.GetFacade<IScheduledExportFacade>())
            {
                this.PostProgress(0);

                ScheduledExportConfigurationResultDto newSchedule = serviceHelper.Service.UpdateScheduledExportConfiguration(this.schedule);

                // When the server returns no result object, Result is not assigned and keeps its
                // default value.
                if (newSchedule != null)
                {
                    this.Result = newSchedule.Result;
                }

                // Although cancellation is switched off in the constructor, the flag is still read
                // here. The second argument is true only when a cancel was pending after the
                // update.
                if (this.IsCancelPending == false)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }

                return new AsyncTaskCompletedEventArgs(null, true, this);
            }
        }
    }
}

/*
 * Reads the scheduled export configuration from the scheduled export facade as a background task
 * and exposes it as Schedule. Schedule is assigned before the cancel check, so it holds the
 * server's answer even when the task reports cancellation.
 */
namespace Client.Configuration.Cameras.ScheduledExport.Communication
{
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using WindowsClientApi.Video.Recording;

    public class GetScheduledExportTask : AsyncTask
    {
        internal GetScheduledExportTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
        }

        public ScheduledExportConfigurationDto Schedule { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IScheduledExportFacade> serviceHelper = this.RemoteServer.GetFacade<IScheduledExportFacade>())
            {
                this.PostProgress(0);

                this.Schedule = serviceHelper.Service.GetScheduledExportConfiguration();

                // The success path returns inside the using block and the cancelled path returns
                // after it; both dispose the service helper.
                if (this.IsCancelPending == false)
                {
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }

            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}

/*
 * Factory for scheduled export tasks bound to this service's remote server. Because the task
 * constructors are internal, these methods are how other assemblies obtain a read or update task.
 * A null schedule makes the update task constructor throw.
 */
namespace Client.Configuration.Cameras.ScheduledExport.Communication
{
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Prism;

    using WindowsClientApi.Video.Recording;

    public class ScheduledExportService : ServiceBase
    {
        public ScheduledExportService(IRemoteServer remoteServer)
            : base(remoteServer)
        {
        }

        public GetScheduledExportTask CreateGetScheduledExportTask()
        {
            return new GetScheduledExportTask(this.RemoteServer);
        }

        public UpdateScheduledExportTask CreateUpdateScheduledExportTask(ScheduledExportConfigurationDto schedule)
        {
            return new UpdateScheduledExportTask(this.RemoteServer, schedule);
        }
    }
}

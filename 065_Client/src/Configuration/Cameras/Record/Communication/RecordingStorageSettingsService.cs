/*
 * Factory that creates recording-storage tasks bound to this service's remote server. The task
 * constructors are internal, so code outside this assembly gets these tasks only through these
 * methods, each call returning a new task.
 */
namespace Client.Configuration.Cameras.Record.Communication
{
    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Prism;

    using WindowsClientApi.Video.Recording;

    public class RecordingStorageSettingsService : ServiceBase
    {
        public RecordingStorageSettingsService(IRemoteServer remoteServer)
            : base(remoteServer)
        {
        }

        public GetDiskInfoTask CreateGetDiskInfoTask(string rootDirectory)
        {
            return new GetDiskInfoTask(this.RemoteServer, rootDirectory);
        }

        public UpdateRecordingStorageSettingsTask CreateUpdateRecordingStorageSettingsTask(RecordingStorageSettingsDto settings)
        {
            return new UpdateRecordingStorageSettingsTask(this.RemoteServer, settings);
        }
    }
}

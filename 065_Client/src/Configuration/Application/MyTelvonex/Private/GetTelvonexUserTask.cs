using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.SystemSettings;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    /// <summary>
    /// Reads the stored user on a worker; TelvonexUser may be null when the server has none, which
    /// callers handle.
    /// </summary>
    public class GetTelvonexUserTask : AsyncTask
    {
        public GetTelvonexUserTask(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        public TelvonexUserDto TelvonexUser { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            PostProgress(0);
            TelvonexUser = TelvonexIdentityHelper.GetTelvonexUser(RemoteServer);

            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}

/*
 * Reads the server's Telvonex identity on the task's worker through TelvonexIdentityHelper and
 * stores it in TelvonexIdentity. It posts zero progress first and has no cancellation check.
 * Unless the read throws, it always reports completion with the same arguments.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.SystemSettings;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class GetTelvonexIdentityTask : AsyncTask
    {
        public GetTelvonexIdentityTask(IRemoteServer remoteServer) : base(remoteServer)
        {
        }

        public TelvonexIdentityDto TelvonexIdentity { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            PostProgress(0);
            TelvonexIdentity = TelvonexIdentityHelper.GetTelvonexIdentity(RemoteServer);

            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}

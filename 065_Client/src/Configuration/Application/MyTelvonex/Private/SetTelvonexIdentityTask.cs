/*
 * Stores an identity on the server as a background task. After posting zero progress, it hands the
 * remote server and the captured identity to a helper.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using WindowsClientApi.Common.SystemSettings;
using Telvonex.UI.Modules.Progress;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class SetTelvonexIdentityTask : AsyncTask
    {
        private readonly TelvonexIdentityDto identity;

        public SetTelvonexIdentityTask(IRemoteServer remoteServer, TelvonexIdentityDto identity)
            : base(remoteServer)
        {
            this.identity = identity;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // Unlike the other tasks here, no cancel check follows, so the result flag is always
            // false.
            PostProgress(0);
            TelvonexIdentityHelper.SetTelvonexIdentity(RemoteServer, identity);
            return new AsyncTaskCompletedEventArgs(null, false, this);
        }
    }
}

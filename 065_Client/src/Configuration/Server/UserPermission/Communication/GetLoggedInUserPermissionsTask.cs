/*
 * Fetches the logged-in user's principal identity from a server as an async task. It stores that
 * identity in PrincipalIdentityResult instead of returning it in the completion arguments.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class GetLoggedInUserPermissionsTask : Telvonex.ClientCommunication.AsyncTask
    {
        public GetLoggedInUserPermissionsTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            // The task reports that it does not support cancellation, yet the worker still checks
            // IsCancelPending after the call.
            IsCancelSupported = false;
        }

        public PrincipalIdentityDto PrincipalIdentityResult { get; private set; }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            Log.Debug("Start of task");

            // Reports progress 0 before the remote call starts.
            PostProgress(0);
            using (var remoteClient = RemoteServer.GetFacade<IUserFacade>())
            {
                PrincipalIdentityResult = remoteClient.Service.PrincipalIdentity;

                // The identity is stored even if a cancel is pending, but the task then reports
                // itself as cancelled.
                if (!IsCancelPending)
                {
                    Log.Debug("End of task");

                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }
            Log.Debug("Task was cancelled");
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }
}

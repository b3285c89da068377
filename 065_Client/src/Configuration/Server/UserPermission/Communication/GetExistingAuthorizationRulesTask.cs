/*
 * Loads the server's current authorization rules through the user facade's ObtainTrustedUserDBInfo
 * on a background task and exposes them as TrustedUserDBInfoResult.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class GetExistingAuthorizationRulesTask : AsyncTask
    {
        private AuthorizationRulesDto trustedUserDBInfo;

        public AuthorizationRulesDto TrustedUserDBInfoResult
        {
            get { return trustedUserDBInfo; }
        }

        internal GetExistingAuthorizationRulesTask(IRemoteServer remoteServer)
            : base(remoteServer)
        {
            this.IsCancelSupported = false;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IUserFacade> service = RemoteServer.GetFacade<IUserFacade>())
            {
                Log.Debug("Start of task");

                PostProgress(0);

                // The fetch comes before the cancel check, so the field is filled even when the
                // task then reports itself as cancelled.
                this.trustedUserDBInfo = service.Service.ObtainTrustedUserDBInfo();
                
                if (IsCancelPending == false)
                {
                    Log.Debug("End of task");
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }

            // Reached only on the cancel path; the facade helper has already been disposed here.
            Log.Debug("Task was cancelled");
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }
    }


}

/*
 * Switches the server's local security mode on or off through the user facade and keeps the
 * returned authorization rules in Result.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class UpdateSecurityModeTask : AsyncTask
    {
        private bool isLocalMode;
        private AuthorizationRulesDto result;

        internal UpdateSecurityModeTask(IRemoteServer remoteServer, bool isLocalMode)
            : base(remoteServer)
        {
            this.isLocalMode = isLocalMode;
            this.IsCancelSupported = false;
        }

        public AuthorizationRulesDto Result {
            get { return result; }
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IUserFacade> service = RemoteServer.GetFacade<IUserFacade>())
            {
                PostProgress(0);
                
                // This call runs with no cancel check before or after it.
                this.result = service.Service.SetLocalSecurityModeAndList(this.isLocalMode);
            }
            
            // Unlike the other tasks here, the completion flag comes from IsCancelEnforced rather
            // than IsCancelPending, and it is read after the facade helper has been disposed.
            return new AsyncTaskCompletedEventArgs(null, IsCancelEnforced, this);
        }

    }
}

/*
 * Sends an edited CompositePrivilegesDto to the server's user facade on a background task and
 * keeps the authorization rules it returns afterwards. The constructor derives an estimated
 * duration from how many identities the change touches.
 */
using System;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class UpdateCompositePrivilegesTask : AsyncTask
    {
        private CompositePrivilegesDto privileges;
        private AuthorizationRulesDto updatedTrustedUserDBInfo;


        public AuthorizationRulesDto UpdatedTrustedUserDBInfo
        {
            get { return updatedTrustedUserDBInfo; }
        }

        internal UpdateCompositePrivilegesTask(IRemoteServer remoteServer, CompositePrivilegesDto privileges)
            : base(remoteServer)
        {
            this.privileges = privileges;
            this.IsCancelSupported = false;
            // One second plus a tenth per affected identity: 20 identities give 1.0 + 0.1 × 20 = 3
            // seconds, and none gives 1 second. A null privileges object or a null
            // AffectedIdentities throws here.
            this.EstimatedDuration = TimeSpan.FromSeconds(1.0 + 0.1 * privileges.AffectedIdentities.Count);
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IUserFacade> service = RemoteServer.GetFacade<IUserFacade>())
            {
                Log.Debug("Start of task");

                PostProgress(0);

                // The update goes out before the cancel check, so it is sent whether or not a
                // cancel is pending.
                this.updatedTrustedUserDBInfo = service.Service.UpdateCompositePrivilegesAndGetUpdatedInfo(this.privileges);
                

                if (IsCancelPending == false)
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

/*
 * Asks the server's user facade for the composite privileges of a list of authorization rules, on
 * a background task, and exposes the DTO in CompositePrivilegesResult. The flag given to the
 * constructor is forwarded unchanged as the second argument of GetCompositePrivileges. Unlike the
 * licensing tasks, the remote call is made regardless of cancel, and the cancel check follows it.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class GetCompositePrivilegesTask : AsyncTask
    {
        private IList<AuthorizationRuleDto> identities;
        private bool getCurrentPrivileges;
        private CompositePrivilegesDto compositePrivilegesResult;

        public CompositePrivilegesDto CompositePrivilegesResult {
            get { return compositePrivilegesResult; }
        }

        internal GetCompositePrivilegesTask(IRemoteServer remoteServer, IList<AuthorizationRuleDto> identities, bool getCurrentPrivileges)
            : base(remoteServer)
        {
            this.identities = identities;
            this.getCurrentPrivileges = getCurrentPrivileges;
            this.IsCancelSupported = false;
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IUserFacade> service = RemoteServer.GetFacade<IUserFacade>())
            {
                Log.Debug("Start of task");

                PostProgress(0);

                // Runs before the IsCancelPending check, so a pending cancel does not prevent the
                // request; the result is stored either way, and only the completion flag differs.
                this.compositePrivilegesResult = service.Service.GetCompositePrivileges(identities, getCurrentPrivileges);

                if (IsCancelPending == false)
                {
                    Log.Debug("End of task");
                    return new AsyncTaskCompletedEventArgs(null, false, this);
                }
            }

            // Reached only when a cancel was pending, after the facade helper has already been
            // disposed by leaving the using block.
            Log.Debug("Task was cancelled");
            return new AsyncTaskCompletedEventArgs(null, true, this);
        }

    }
}

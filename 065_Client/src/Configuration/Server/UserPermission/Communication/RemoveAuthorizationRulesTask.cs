/*
 * Removes the given authorization rules on the server through the user facade and keeps the
 * updated rule set the server returns. The constructor also sets an estimated duration from the
 * rule count. The worker sends the whole list in one call.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class RemoveAuthorizationRulesTask : AsyncTask
    {
        private IList<AuthorizationRuleDto> rules;
        private AuthorizationRulesDto updatedAuthorizationRules;

        public AuthorizationRulesDto UpdatedAuthorizationRules
        {
            get { return updatedAuthorizationRules; }
        }

        internal RemoveAuthorizationRulesTask(IRemoteServer remoteServer, IList<AuthorizationRuleDto> rules)
            : base(remoteServer)
        {
            this.rules = rules;
            this.IsCancelSupported = false;
            // Half a second per rule: 4 rules give 2000 ms, and an empty list gives zero. A null
            // list throws here when Count is read.
            this.EstimatedDuration = TimeSpan.FromMilliseconds(500 * rules.Count);
        }

        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            using (IServiceHelper<IUserFacade> service = RemoteServer.GetFacade<IUserFacade>())
            {
                PostProgress(0);
                
                // The removal is sent before the cancel check, so a pending cancel does not stop
                // it; the flag only changes how completion is reported.
                this.updatedAuthorizationRules = service.Service.RemoveTrustedIdentitiesAndGetUpdatedInfo(rules);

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

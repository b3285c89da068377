/*
 * Acts as a factory for remote tasks that read and change authorization rules, composite
 * privileges, the logged-in user's permissions and the security mode, each bound to the held
 * remote server. It also relays two server-pushed messages from the event messenger as its own
 * events, filtered to the server it was built for.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Communication
{
    public class UserService : ServiceBase
    {
        /// <summary>
        /// Captured once at construction, this value is what both subscription filters compare
        /// incoming messages against, so messages from other servers are ignored.
        /// </summary>
        private readonly ServerId serverId;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does not
        /// throw a null reference.
        /// </summary>
        public event EventHandler UserPermissionsChanged = (sender, e) => { };
        public event EventHandler<ActiveDirectorySearchResultEventArgs> SearchResult = (sender, e) => { };


        public UserService(IRemoteServer remoteServer, IEventMessenger eventMessenger) : base(remoteServer)
        {
            serverId = remoteServer.ServerId;

            eventMessenger.Subscribe<UserPermissionsFlushRequiredEventArgs>(OnUserPermissionsChanged,
                e => e.ServerId == serverId);
            eventMessenger.Subscribe<ActiveDirectorySearchResultEventArgs>(OnSearchResult,
                e => e.ServerId == serverId);
        }

        public RemoveAuthorizationRulesTask CreateRemoveAuthorizationRuleTask(IList<AuthorizationRuleDto> rules)
        {
            return new RemoveAuthorizationRulesTask(RemoteServer, rules);
        }

        /// <summary>
        /// Returns a task that reads the existing authorization rules.
        /// </summary>
        public GetExistingAuthorizationRulesTask CreateGetTrustedUserDBInfoTask()
        {
            return new GetExistingAuthorizationRulesTask(RemoteServer);
        }

        public GetCompositePrivilegesTask CreateGetCompositePrivilegesTask(
            IList<AuthorizationRuleDto> rules,
            bool getCurrentPrivileges)
        {
            return new GetCompositePrivilegesTask(RemoteServer, rules, getCurrentPrivileges);
        }

        public UpdateCompositePrivilegesTask CreateUpdateCompositePrivilegesTask(CompositePrivilegesDto privileges)
        {
            return new UpdateCompositePrivilegesTask(RemoteServer, privileges);
        }

        public GetLoggedInUserPermissionsTask CreateGetLoggedInUserPermissionsTask()
        {
            return new GetLoggedInUserPermissionsTask(RemoteServer);
        }

        public UpdateSecurityModeTask CreateUpdateSecurityModeTask(bool isLocalMode)
        {
            return new UpdateSecurityModeTask(RemoteServer, isLocalMode);
        }

        protected virtual void OnUserPermissionsChanged(UserPermissionsFlushRequiredEventArgs e)
        {
            Log.Debug("OnUserPermissionsChanged - " + serverId);

            // The flush-required message is passed on without its arguments, so subscribers only
            // learn that permissions changed on this server.
            UserPermissionsChanged(this, EventArgs.Empty);
        }

        protected virtual void OnSearchResult(ActiveDirectorySearchResultEventArgs e)
        {
            Log.Debug("OnSearchResult - " + serverId);

            // Unlike the permissions event, the search-result arguments are forwarded unchanged.
            SearchResult(this, e);
        }
    }
}

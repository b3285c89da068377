using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Server.UserPermission.Data;
using WindowsClientApi.Common.UserHandling;
using System.Threading;

namespace Client.Configuration.Server.UserPermission
{
    /// <summary>
    /// User and group permission calls against a given server.
    /// </summary>
    public interface IConfigureUsers
    {
        /// <summary>
        /// Removes domain AD groups or users if any exist otherwise nothing will be removed
        /// </summary>
        /// <param name="owner">Owner window to use for load progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="identities">List of domain group IDs to look up, empty list or null will not remove any groups</param>
        /// <returns>True if identities were removed, false if none to remove</returns>
        Task<bool> RemoveTrustedIdentitiesAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identities);

        /// <summary>
        /// Activates the trusted domain information in the service
        /// <para>
        /// This doesn't validate specific domains are valid for the system, but only that
        /// a domain exists for the service. It's the client's responsibility to NOT save the
        /// trusted domain when it and any subsquent sub-action (such as Add Domain or Sync Domain)
        /// fails
        /// </para>
        /// </summary>
        Task<AuthorizationRulesDto> GetTrustedUserDBInfoAsync(ServerId serverId, CancellationToken ct);
            
        /// <summary>
        /// <para>Asynchronously initiates a request to gets (from an AD domain) or set (from UI input) user data</para>
        /// <para>
        /// This doesn't validate specific domains are valid for the system, but only that
        /// a domain exists for the service. It's the client's responsibility to NOT save the
        /// trusted domain when it and any subsquent sub-action (such as Add Domain or Sync Domain)
        /// fails
        /// </para>
        /// </summary>
        /// <param name="owner">Owner window to use for create progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <returns>User data</returns>
        Task<AuthorizationRulesDto> GetTrustedUserDBInfoAsync(Window owner, ServerId serverId);

        /// <summary>
        /// Asynchronously retrieves composite privilegs
        /// </summary>
        /// <param name="owner">Owner window to use for create progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="identities">Users and groups that belong to composite role</param>
        /// <param name="getCurrentPrivileges">If TRUE gets actual privs that exist on server, otherwise gets system privs or initial defaults</param>
        /// <returns>Composite privileges DTO</returns>
        Task<CompositePrivilegesDto> GetCompositePrivilegesAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identities, bool getCurrentPrivileges);

        /// <summary>
        /// Asynchronously updates composite privilegs
        /// </summary>
        /// <param name="owner">Owner window to use for create progress UI</param>
        /// <param name="serverId">ServerID indicating which server to connect to.</param>
        /// <param name="privileges">Composite privileges DTO</param>
        /// <returns>Updates users and groups, returns "default" if no changes</returns>
        Task<AuthorizationRulesDto> UpdateCompositePrivilegesAsync(Window owner, ServerId serverId, CompositePrivilegesDto privileges);
    }
}

using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using WindowsClientApi.Common.UserHandling;
using System.ServiceModel;

namespace Client.Configuration.Server.UserPermission.Private
{
    public class ConfigureUsers : IConfigureUsers
    {
        /// <summary>
        /// User facade
        /// </summary>
        private readonly IUserFacade userFacade;

        /// <summary>
        /// Service for showing progress dialog
        /// </summary>
        private readonly IProgressService progressService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigureUsers"/> class.
        /// </summary>
        /// <param name="userFacade">The user facade</param>
        /// <param name="progressService">Service for displaying progress dialog</param>
        public ConfigureUsers(IUserFacade userFacade, IProgressService progressService)
        {
            this.userFacade = userFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// Issues a remove-trusted-identity request to the facade.
        /// </summary>
        /// <param name="owner">Dialog window that serves as owner for progress bar.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="identities">Identities to be removed.</param>
        /// <returns>True if identity was removed, false if failed/cancelled.</returns>
        public Task<bool> RemoveTrustedIdentitiesAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identities)
        {
            // An owner window is required because the progress dialog is shown over it.
            Parameter.RequiresNotNull(owner, nameof(owner));

            // define message box texts
            return this.progressService.ShowProgressAsync(
                owner, async (model, ct) =>
                       {
                           model.Title = Properties.Resources.UserPermissions_Title;
                           model.Message = Properties.Resources.UserManagement_Action_UpdateAuthorizationRule;
                           model.AddErrorMessage<Exception>(Properties.Resources.UserManagement_Failed_Remove);

                           // remove data using the facades
                           AuthorizationRulesDto dto = await this.userFacade.RemoveTrustedIdentitiesAndGetUpdatedInfoAsync(serverId, identities, ct).ConfigureAwait(true);
                           // Sets the server before the info is updated, so the shared
                           // UserDataManager stores it for the right server.
                           UserDataManager.Instance.SetServerId(serverId);
                           UserDataManager.Instance.UpdateTrustedUserDBInfo(dto);
                           // The method only returns true. Failure or cancel is reported by the
                           // progress service.
                           return true;
                       });
        }

        /// <summary>
        /// Gets the authorization rules.
        /// </summary>
        /// <param name="owner">Owner of the dialog.</param>
        /// <param name="serverId">The server id.</param>
        /// <returns>Task for rules.</returns>
        public Task<AuthorizationRulesDto> GetTrustedUserDBInfoAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner, nameof(owner));
            return this.progressService.ShowProgressAsync(
                owner, (model, ct) =>
                       {
                           model.Title = Properties.Resources.UserPermissions_Title;
                           model.Message = Properties.Resources.UserManagement_Description;
                           model.AddErrorMessage<Exception>(Properties.Resources.UserManagement_Failed_UserConfiguration);
                           return this.userFacade.ObtainTrustedUserDBInfoAsync(serverId, ct);
                       });
        }

        /// <summary>
        /// Gets the trusted user DB info, without displaying a message box, that can be cancelled.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>User info.</returns>
        public async Task<AuthorizationRulesDto> GetTrustedUserDBInfoAsync(ServerId serverId, CancellationToken ct)
        {
            // This overload shows no progress or error. A cancel or communication failure returns
            // null, so callers must check for null.
            try
            {
                return await this.userFacade.ObtainTrustedUserDBInfoAsync(serverId, ct).ConfigureAwait(true);
            }
            catch (OperationCanceledException)
            {
                // fall through
            }
            catch (CommunicationException ex)
            {
                // Only communication errors are logged. Any other exception still reaches the
                // caller.
                Log.Warn(ex);

                // fall through
            }

            return null;
        }

        /// <summary>
        /// Gets the composite privileges from the facade.
        /// </summary>
        /// <param name="owner">Dialog window that serves as owner for progress bar.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="identities">The list of identities whose priviledges are to be obtained.</param>
        /// <param name="getCurrentPrivileges">True if server should return which of the composite priviledges it sent us should be "selected.</param>
        /// <returns>The composite privileges.</returns>
        public Task<CompositePrivilegesDto> GetCompositePrivilegesAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identities, bool getCurrentPrivileges)
        {
            Parameter.RequiresNotNull(owner, nameof(owner));
            return this.progressService.ShowProgressAsync(
                owner, (model, ct) =>
                       {
                           model.Title = Properties.Resources.UserPermissions_Title;
                           model.Message = Properties.Resources.UserManagement_Description;
                           model.AddErrorMessage<Exception>(Properties.Resources.UserManagement_Failed_UserConfiguration);
                           return this.userFacade.GetCompositePrivilegesAsync(serverId, identities, getCurrentPrivileges, ct);
                       });
        }

        /// <summary>
        /// Issues an update-trusted-identity request to the facade.
        /// </summary>
        /// <param name="owner">Dialog window that serves as owner for progress bar.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="privileges">The new privileges which are to be sent to the server. Which identity and priviledges is contained in this object</param>
        /// <returns>The updated authorization rules.</returns>
        public Task<AuthorizationRulesDto> UpdateCompositePrivilegesAsync(Window owner, ServerId serverId, CompositePrivilegesDto privileges)
        {
            Parameter.RequiresNotNull(owner, nameof(owner));
            return this.progressService.ShowProgressAsync(
                owner, (model, ct) =>
                       {
                           model.Title = Properties.Resources.UserPermissions_Title;
                           model.Message = Properties.Resources.UserManagement_Action_UpdateAuthorizationRule;
                           model.AddErrorMessage<Exception>(Properties.Resources.UserManagement_Failed_UpdateTrustedIdentity);
                           return this.userFacade.UpdateCompositePrivilegesAndGetUpdatedInfoAsync(serverId, privileges, ct);
                       });
        }
    }
}

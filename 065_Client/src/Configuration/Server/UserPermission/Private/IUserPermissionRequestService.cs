namespace Client.Configuration.Server.UserPermission.Private;

using WindowsClientApi.Common.UserHandling;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using System.Threading.Tasks;

/// <summary>
/// Server calls for trusted identities; the owner-based overloads show a progress dialog.
/// </summary>
public interface IUserPermissionRequestService
{
    /// <summary>
    /// Removes a list of trusted identities, where the identity is defined by AuthorizationRuleId.
    /// </summary>
    /// <param name="owner">The view model which will act as the parent of the new progress dialog</param>
    /// <param name="identities">The identities to remove</param>
    /// <returns>The remaining User Sid entries</returns>
    Task<AuthorizationRulesDto?> RemoveTrustedIdentitiesAsync(IViewModelBase owner, ServerId serverId, IList<AuthorizationRuleDto> identities);

    /// <summary>
    /// Gets the trusted user entries.
    /// </summary>
    /// <param name="ct">The token used to cancel the operation.</param>
    /// <returns>A task resulting in TrustedUserDBInfo if information is successfully fetched, null if not</returns>
    Task<AuthorizationRulesDto?> GetTrustedUserDBInfoAsync(ServerId serverId, CancellationToken ct);

    /// <summary>
    /// Gets the trusted user entries.
    /// </summary>
    /// <param name="owner">The view model which will act as the parent of the new progress dialog</param>
    /// <returns>A task resulting in TrustedUserDBInfo if information is successfully fetched, null if not</returns>
    Task<AuthorizationRulesDto?> GetTrustedUserDBInfoAsync(IViewModelBase owner, ServerId serverId);

    /// <summary>
    /// Gets the permissions for a list of identities
    /// </summary>
    /// <param name="owner">The view model which will act as the parent of the new progress dialog.</param>
    /// <param name="serverId"></param>
    /// <param name="identities">The identities to fetch the permissions for.</param>
    /// <param name="getCurrentPrivileges">Whether to load the current privileges of the configureed system, or the permissions from the database.</param>
    /// <returns>A task resulting in CompositePrivilegesDto containing the composite permissions from all the identities if information is successfully fetched, null if not</returns>
    Task<CompositePrivilegesDto> GetCompositePrivilegesAsync(IViewModelBase owner, ServerId serverId, IList<AuthorizationRuleDto> identities, bool getCurrentPrivileges);

    /// <summary>
    /// Updates an identity.
    /// </summary>
    /// <param name="owner">The view model which will act as the parent of the new progress dialog.</param>
    /// <param name="serverId"></param>
    /// <param name="privileges">The new privileges permissions.</param>
    /// <returns>A task resulting in a list containing all the AuthorizationRules if the operation is succesfull, else false.</returns>
    Task<AuthorizationRulesDto?> UpdateCompositePrivilegesAsync(
        IViewModelBase owner,
        ServerId serverId,
        CompositePrivilegesDto privileges
    );
}

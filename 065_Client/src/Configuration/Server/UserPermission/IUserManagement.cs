namespace Client.Configuration.Server.UserPermission;

using Client.Logs;
using WindowsClientApi.Common.UserHandling;
using System.Windows;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using System.Threading.Tasks;

/// <summary>
/// Every operation works on the authorization rules of one server.
/// </summary>
public interface IUserManagement
{
    /// <summary>
    /// Open dialog to add trusted users or groups.
    /// </summary>
    void OpenAddIdentitiesDialog(Window owner, ServerId serverId);

    /// <summary>
    ///     Edits a list of claims in an existing user or group.
    /// </summary>
    /// <param name="owner">
    ///     This window will be the parent of the ConfigureUserRightsWindow
    /// </param>
    /// <param name="identitiesToEdit">
    ///     The client-site representation of Identities that will be edited (may be an empty list)
    /// </param>
    /// <param name="allIdentities">
    ///     The client-site representation of the identities that exist in the Identities List (may not be null nor empty)
    /// </param>
    Task<bool?> EditIdentitiesAsync(
        Window owner,
        ServerId serverId,
        IList<AuthorizationRuleDto> identitiesToEdit,
        IList<AuthorizationRuleDto> allIdentities,
        bool getCurrentPrivileges);

    /// <summary>
    /// Adds a list of identities as administrators, skipping the configuration dialog.
    /// </summary>
    /// <param name="owner">The window that will be the parent of the progress indicator.</param>
    /// <param name="serverId">The ID of the server of the user rights</param>
    /// <param name="identities">The list of identities to be added as administrators.</param>
    /// <returns>A task resulting in true if the identities where added succesfully.</returns>
    Task<bool> AddIdentitiesAsAdministratorAsync(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identities);


    /// <summary>
    /// allIdentities is the full list on the server, used alongside the removed entries.
    /// </summary>
    void RemoveTrustedIdentities(Window owner, ServerId serverId, IList<AuthorizationRuleDto> identitiesToRemove,
        IList<AuthorizationRuleDto> allIdentities);

    /// <summary>
    /// Returns a message describing why the edit is not valid.
    /// </summary>
    string ValidateEdit(
        ServerId serverId,
        IList<AuthorizationRuleDto> identitiesToEdit,
        IList<AuthorizationRuleDto> allIdentities);
}

using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.Group.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.Group;

/// <summary>
/// Service contract for camera groups. Group changes affect the plate lists and access policies
/// held on the member devices, so updates have a separate step that pushes lists to devices.
/// </summary>
public interface IGroupService
{
    /// <summary>
    /// Retrieves all groups asynchronously.
    /// </summary>
    Task<IImmutableList<GroupModel>> GetGroupsAsync(CancellationToken ct);

    /// <summary>
    /// Retrieves a list of permitted groups based on the user's permissions.
    /// </summary>
    /// <param name="userPermissions">Permissions of the requesting user.</param>
    /// <param name="ct">Graceful cancellation notification.</param>
    /// <returns>A collection of GroupModel representing the permitted groups.</returns>
    Task<IImmutableList<GroupModel>> GetPermittedGroupsAsync(UserPermissions userPermissions, CancellationToken ct);

    /// <summary>
    /// Creates a new group asynchronously.
    /// </summary>
    Task<ResponseModel<GroupModel>> CreateGroupAsync(GroupModel group, CancellationToken ct);

    /// <summary>
    /// Deletes a group asynchronously.
    /// </summary>
    Task<IEnumerable<GroupModel>> DeleteGroupsAsync(IEnumerable<GroupModel> groups, CancellationToken ct);

    /// <summary>
    /// Updates an existing group asynchronously.
    /// </summary>
    /// <param name="group">The model containing the updated group data.</param>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>True if update is successfull, false if not.</returns>
    Task<bool> UpdateGroupAsync(GroupModel group, CancellationToken ct);

    /// <summary>
    /// Updates the Access Control Lists (ACLs) and Access Polices on the devices associated with the updated group.
    /// Runs in parallell and aggregates the result/
    /// </summary>
    /// <returns>A task that represents the asynchronous operation</returns>
    Task<IImmutableList<Result>> UpdateGroupListsAsync(GroupModel updatedGroup, CancellationToken ct);

    /// <summary>
    /// Brings the stored license plate devices into line with the system. It takes no arguments
    /// beyond cancellation, so it works over all devices rather than one group.
    /// </summary>
    Task SyncLicensePlateDevicesAsync(CancellationToken ct);
}

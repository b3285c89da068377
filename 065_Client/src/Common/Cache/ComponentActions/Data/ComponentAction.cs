using WindowsClientApi.Services.ComponentActions.Dtos;

namespace Client.Common.Cache.ComponentActions.Data;

/// <summary>
/// Represents a component action in the system.
/// </summary>
/// <param name="serverId">The identifier of the server where the component action is located.</param>
/// <param name="componentId">The identifier of the component associated with the action.</param>
/// <param name="componentActionId">The unique identifier of the component action.</param>
/// <param name="helpTopicId">The identifier of the help topic related to the action.</param>
/// <param name="groupName">The name of the group that the component action belongs to.</param>
/// <param name="groupDescription">The description of the group that the component action belongs to.</param>
/// <param name="componentActionGroupStatus">The status of the component action group.</param>
/// <param name="name">The name of the component action.</param>
/// <param name="parameters">The list of parameters required for the component action.</param>
public class ComponentAction(
    Telvonex.ClientCommunication.Servers.ServerId serverId,
    string componentId,
    string componentActionId,
    string helpTopicId,
    string groupName,
    string groupDescription,
    ComponentActionGroupStatus componentActionGroupStatus,
    string name,
    IReadOnlyList<ComponentActionParameter> parameters)
    : DatabaseModel(null, null, serverId)
{
    /// <summary>
    /// Gets the identifier of the component.
    /// </summary>
    public string ComponentId { get; } = componentId;

    /// <summary>
    /// Gets the identifier of the component action.
    /// </summary>
    public string ComponentActionId { get; } = componentActionId;

    /// <summary>
    /// Gets the identifier of the help topic associated with the component action.
    /// </summary>
    public string HelpTopicId { get; private set; } = helpTopicId;

    /// <summary>
    /// Gets the name of the component action group.
    /// </summary>
    public string GroupName { get; private set; } = groupName;

    /// <summary>
    /// Gets the description of the component action group.
    /// </summary>
    public string GroupDescription { get; private set; } = groupDescription;

    /// <summary>
    /// Represents the status of a component action group.
    /// </summary>
    /// <remarks>
    /// This property indicates whether a component action group is available, available for scheduled actions, or not available.
    /// </remarks>
    public ComponentActionGroupStatus ComponentActionGroupStatus { get; private set; } = componentActionGroupStatus;

    /// <summary>
    /// Gets the name of the component action.
    /// </summary>
    public string Name { get; private set; } = name;

    /// <summary>
    /// Gets the list of parameters associated with the component action.
    /// </summary>
    public IReadOnlyList<ComponentActionParameter> Parameters { get; private set; } = parameters;

    /// <summary>
    /// Updates the current <see cref="ComponentAction"/> instance with the properties of the specified <paramref name="model"/>.
    /// </summary>
    /// <param name="model">The database model containing the updated properties.</param>
    /// <param name="parameter">An optional parameter used during the update process.</param>
    /// <returns>
    /// <c>true</c> if the update is successful; otherwise, <c>false</c>.
    /// </returns>
    protected override bool UpdateObject(DatabaseModel model, object? parameter)
    {
        // The base update runs first and its result is kept, so the base fields are refreshed even
        // when the type check below fails.
        var res = base.UpdateObject(model, parameter);

        // A model of any other type leaves every field below unchanged and reports false, whatever
        // the base update returned.
        if (model is not ComponentAction componentAction)
        {
            return false;
        }

        // ComponentId and ComponentActionId are get-only and never copied, so an update keeps this
        // instance's identity and changes only its descriptive data.
        HelpTopicId = componentAction.HelpTopicId;
        GroupName = componentAction.GroupName;
        GroupDescription = componentAction.GroupDescription;
        ComponentActionGroupStatus = componentAction.ComponentActionGroupStatus;
        Name = componentAction.Name;
        // The list reference is taken over, not copied, so this instance and the source model
        // share the same parameter list afterwards.
        Parameters = componentAction.Parameters;

        // The result comes from the base update only; copying the fields above cannot turn it
        // false.
        return res;
    }
}

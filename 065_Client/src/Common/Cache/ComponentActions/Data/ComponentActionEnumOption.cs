namespace Client.Common.Cache.ComponentActions.Data;

/// <summary>
/// Represents an enumeration option for a component action.
/// </summary>
/// <param name="id">The identifier of the enumeration option.</param>
/// <param name="name">The name of the enumeration option.</param>
public class ComponentActionEnumOption(string id, string name)
{
    /// <summary>
    /// Gets the identifier of the component action enumeration option.
    /// </summary>
    public string Id { get; } = id;

    /// <summary>
    /// Gets the name of the component action enumeration option.
    /// </summary>
    public string Name { get; } = name;
}

namespace Client.Common.Cache.ComponentActions.Data;

/// <summary>
/// Represents a parameter for a component action.
/// </summary>
/// <remarks>
/// This is an abstract base class for component action parameters.
/// Derived classes should provide specific types of component action parameters.
/// </remarks>
/// <param name="id">The unique identifier for the component action parameter.</param>
/// <param name="name">The name of the component action parameter.</param>
public abstract class ComponentActionParameter(string id, string name)
{
    /// <summary>
    /// Gets the identifier of the component action parameter.
    /// </summary>
    public string Id { get; } = id;

    /// <summary>
    /// Gets the name of the component action parameter.
    /// </summary>
    public string Name { get; } = name;
}

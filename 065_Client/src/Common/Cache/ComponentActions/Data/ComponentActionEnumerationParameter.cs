namespace Client.Common.Cache.ComponentActions.Data;

/// <summary>
/// Represents an enumeration parameter for a component action.
/// </summary>
/// <param name="id">The unique identifier for the enumeration parameter.</param>
/// <param name="name">The name of the enumeration parameter.</param>
/// <param name="options">A read-only list of enumeration options associated with the parameter.</param>
/// <param name="defaultOptionId">The identifier of the default option, if any.</param>
public class ComponentActionEnumerationParameter(
    string id,
    string name,
    IReadOnlyList<ComponentActionEnumOption> options,
    string? defaultOptionId = null)
    : ComponentActionParameter(id, name)
{
    /// <summary>
    /// Gets the list of options available for this enumeration parameter.
    /// </summary>
    public IReadOnlyList<ComponentActionEnumOption> Options { get; } = options;

    /// <summary>
    /// Gets the ID of the default option for the enumeration parameter.
    /// </summary>
    public string? DefaultOptionId { get; } = defaultOptionId;
}

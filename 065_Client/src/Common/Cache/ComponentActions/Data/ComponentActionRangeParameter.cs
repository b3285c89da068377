namespace Client.Common.Cache.ComponentActions.Data;

/// <summary>
/// Represents a component action parameter that has a range of values.
/// </summary>
/// <param name="id">The unique identifier of the parameter.</param>
/// <param name="name">The name of the parameter.</param>
/// <param name="min">The minimum value of the parameter.</param>
/// <param name="max">The maximum value of the parameter.</param>
/// <param name="defaultValue">The default value of the parameter.</param>
public class ComponentActionRangeParameter(string id, string name, int? min, int? max, int? defaultValue)
    : ComponentActionParameter(id, name)
{
    /// <summary>
    /// Gets the minimum value of the range for the component action parameter.
    /// </summary>
    /// <remarks>
    /// This property represents the lowest valid value that the range parameter can have.
    /// If the minimum value is not specified, it can be null.
    /// </remarks>
    public int? Min { get; } = min;

    /// <summary>
    /// Gets the maximum value for the component action parameter range.
    /// </summary>
    /// <remarks>
    /// This property represents the upper bound for a range type parameter in a component action.
    /// If the maximum value is not specified, it can be <c>null</c>, indicating no upper limit.
    /// </remarks>
    public int? Max { get; } = max;

    /// <summary>
    /// Gets the default value of the component action range parameter.
    /// </summary>
    /// <remarks>
    /// This property represents the default value that will be assigned to the range parameter
    /// if no specific value is provided. It can be null if no default value is needed.
    /// </remarks>
    public int? DefaultValue { get; } = defaultValue;
}

namespace Client.Views.OnScreenControl;

/// <summary>
/// The type of Parameter in an <see cref="OnScreenControlFunctionality"/>.
/// </summary>
public enum ParameterType
{
    /// <remarks>
    /// Placeholder contents : {Min},{Max} and {Default}
    /// </remarks>
    Range,
    MultiOption,
    String,
    Coordinate,
    Line,
    Box,
    Polygon,
    JsonFixed,
    JsonContext,
    JsonKeyOnly,
    JsonToggleState,
    JsonCoordinate,
}

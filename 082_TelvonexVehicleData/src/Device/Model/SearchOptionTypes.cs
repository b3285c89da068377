namespace Telvonex.Vehicle.Data.Device.Model;

/// <summary>
/// Data search options type for external data, only Text is implemented
/// </summary>
public enum SearchOptionTypes
{
    /// <summary>
    /// Option Text
    /// </summary>
    Text,

    /// <summary>
    /// Option Enumeration
    /// </summary>
    Enumeration,

    /// <summary>
    /// Option MultiSelect
    /// </summary>
    MultiSelect
}

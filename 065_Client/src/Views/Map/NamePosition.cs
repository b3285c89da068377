namespace Client.Views.Map;

/// <summary>
/// Where the name should be placed in relation to the device, if a device name is to be displayed.
/// </summary>
public enum NamePosition
{
    /// <summary>
    /// Below or above the device icon.
    /// </summary>
    Bottom,
    Top
}

namespace Client.Views.Data;

/// <summary>
/// Layout of cells in a grid view.
/// </summary>
public enum GridConfigurationMode
{
    Standard,
    Wide,
    Corridor,
    Panorama,
    Current,
    Dynamic,

    /// <summary>
    /// No grid layout chosen (placed first in the configuration lists).
    /// </summary>
    None
}

namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

interface IListItemViewModel
{
    /// <summary>
    /// Gets a value indicating whether this instance is group header.
    /// </summary>
    bool IsGroupHeader { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is expanded or not.
    /// </summary>
    bool IsGroupHeaderExpanded { get; set; }

    /// <summary>
    /// True when the selected value source holds a value for this item.
    /// </summary>
    bool SourceHasValue { get; }

    /// <summary>
    /// Gets a value indicating whether this instance exists on all devices selected.
    /// </summary>
    bool ExistsOnAllDevices { get; }

    /// <summary>
    /// Whether the item can be edited or checked.
    /// </summary>
    bool IsEnabled { get; }
}

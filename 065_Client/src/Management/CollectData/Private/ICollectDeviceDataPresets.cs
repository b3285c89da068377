namespace Client.Management.CollectData.Private;

using System.Collections.Generic;

/// <summary>
/// Supplies the predefined list of data items that can be collected.
/// </summary>
public interface ICollectDeviceDataPresets
{
    /// <summary>
    /// Gets the output list.
    /// </summary>
    /// <returns>Output list.</returns>
    IReadOnlyList<CollectDataItem> Get();
}

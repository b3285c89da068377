namespace Client.Management.CollectData.Private;

using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

/// <summary>
/// Collects data from the given devices and saves it. The owner view model anchors any dialogs
/// raised during the operation.
/// </summary>
public interface ICollectDataService
{
    /// <summary>
    /// Gets the and saves data asynchronous.
    /// </summary>
    /// <param name="collectDataDeviceModels">The device list.</param>
    Task GetAndSaveDataAsync(IReadOnlyList<CollectDataDeviceModel> collectDataDeviceModels, IViewModelBase owner);
}

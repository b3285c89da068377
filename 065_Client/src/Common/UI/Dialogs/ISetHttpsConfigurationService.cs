/*
 * Declares one asynchronous operation that offers HTTPS trust handling for discovered devices,
 * given an owner view model, the selected device and the full device collection.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Discovery;

namespace Client.Common.UI.Dialogs
{
    internal interface ISetHttpsConfigurationService
    {
        Task SetHttpsConfigurationAsync(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice, IConcurrentObservableCollection<IDiscoveredDeviceViewModel> devices);
    }
}

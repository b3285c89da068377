/*
 * Sets the HTTPS configuration for a selected discovered device, given a parent view model and the
 * concurrent collection of discovered devices.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Discovery.Private
{
    internal interface ISetHttpsConfigurationService
    {
        Task SetHttpsConfigurationAsync(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice, IConcurrentObservableCollection<IDiscoveredDeviceViewModel> devices);
    }
}

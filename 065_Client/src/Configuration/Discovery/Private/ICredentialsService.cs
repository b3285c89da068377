/*
 * Credential operations on a selected discovered device, each taking a parent view model: edit is
 * synchronous, while set is asynchronous.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private
{
    internal interface ICredentialsService
    {
        void EditCredentials(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice);

        Task SetCredentialsAsync(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice);
    }
}

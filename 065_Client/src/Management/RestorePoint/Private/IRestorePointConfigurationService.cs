/*
 * Gets and sets restore point configuration asynchronously; reads are per server, while the setter
 * takes only an owner view model and the configuration.
 */
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    public interface IRestorePointConfigurationService
    {
        Task<RestorePointConfigurationDto> GetRestorePointConfigurationAsync(IViewModelBase owner, ServerId serverId);
        Task SetRestorePointConfigurationAsync(IViewModelBase owner, RestorePointConfigurationDto configuration);
    }
}

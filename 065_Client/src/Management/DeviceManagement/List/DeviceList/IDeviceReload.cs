/*
 * Reloads devices for an owner view model, identified either by a sorted list of MAC addresses or
 * by id objects.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    public interface IDeviceReload
    {
        Task ReloadAsync(IViewModelBase owner, List<string> macAddressesSorted);

        Task ReloadAsync(IViewModelBase owner, IEnumerable<IdDto> idDtos);
    }
}

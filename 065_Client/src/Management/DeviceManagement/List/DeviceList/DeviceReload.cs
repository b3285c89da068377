/*
 * Reloads devices on their servers behind a progress dialog. The MAC-based overload picks cached
 * devices whose MAC appears in the given list. It drops those with a BadLogin network status and
 * those without an id, and turns the rest into server-id and device-id pairs. It hands these to
 * the id-based overload, which runs the reload facade inside the progress service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Reload;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    class DeviceReload : IDeviceReload
    {
        private readonly IProgressService progressService;
        private readonly IReloadFacade reloadFacade;
        private readonly IDeviceCache deviceCache;

        public DeviceReload(
            IProgressService progressService,
            IReloadFacade reloadFacade,
            IDeviceCache deviceCache)
        {
            this.progressService = progressService;
            this.reloadFacade = reloadFacade;
            this.deviceCache = deviceCache;
        }

        public async Task ReloadAsync(IViewModelBase owner, List<string> macAddressesSorted)
        {
            // BinarySearch only finds matches when the list is sorted with the default string
            // comparer; with an unsorted list, devices are missed.
            var manageableDevices = deviceCache.Devices
                .Where(x => macAddressesSorted.BinarySearch(x.MacAddress) >= 0)
                .Where(device => device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.BadLogin)
                .Select(device => device.Device)
                .Evaluate();
            // Devices with a null Id cannot form an IdDto and are skipped.
            var idDtos = manageableDevices
                .Where(device => device.Id != null)
                .Select(device => new IdDto(device.ServerId, device.Id.Value))
                .Evaluate();
            await ReloadAsync(owner, idDtos);
        }

        public async Task ReloadAsync(IViewModelBase owner, IEnumerable<IdDto> idDtos)
        {
            // The progress model gets its title, message and an error message for any Exception
            // before the facade call, which receives the cancellation token supplied by the
            // progress service.
            await progressService.ShowProgressAsync(
                    owner,
                    TimeSpan.Zero,
                    (model, ct) =>
                    {
                        model.Title = Resources.Device_Reload_Title;
                        model.Message = Resources.Device_Reload;
                        model.AddErrorMessage<Exception>(Resources.Device_Reload_Failed);
                        return reloadFacade.ReloadAsync(idDtos, ct);
                    });
        }
    }
}

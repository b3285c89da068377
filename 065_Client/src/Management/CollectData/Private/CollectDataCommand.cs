using System.Linq;

using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;

using Client.Application.Settings;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;

using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Command to gather and download data from a device.
    /// </summary>
    internal class CollectDataCommand : DeviceSelectionWithoutErrorsCommandBase, ICollectDataCommand
    {
        private readonly ICollectDataService collectDataService;
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;

        /// <summary>
        /// Creates an instance of CollectDataCommand
        /// </summary>
        /// <param name="viewService"></param>
        /// <param name="generalUserSettings"></param>
        /// <param name="filterService">The filter service used to filter which devices that are collectible</param>
        /// <param name="collectDataService">Service that should be used to collect data on the devices</param>
        /// <param name="invalidDeviceService">The service that is used to handle invalid devices</param>
        /// <param name="deviceSelectionParameters"></param>
        public CollectDataCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, ICollectDataService collectDataService, IInvalidDeviceService invalidDeviceService, DeviceSelectionCommandParameters deviceSelectionParameters) : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.filterService = filterService;
            this.collectDataService = collectDataService;
            this.invalidDeviceService = invalidDeviceService;
        }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            // Only devices the filter accepts as connectable Vapix or VapixWop go on to
            // collection; every other selected device is treated as invalid.
            var connectableVapixOrVapixWop = filterService.GetConnectableVapixOrVapixWopDevices(SelectedDevices);
            var invalidDevices = SelectedDevices.Except(connectableVapixOrVapixWop);

            // The service is told whether any valid device remains. A false result ends the
            // command before the collect dialog opens and before anything is fetched.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, connectableVapixOrVapixWop.Any()))
            {
                return;
            }

            // Only the id and api mode are carried forward; the api mode later decides which
            // presets the dialog may offer.
            var deviceModels = connectableVapixOrVapixWop.Select(d => new CollectDataDeviceModel(d.DeviceId, d.ApiMode)).ToList();
            // The task is not awaited, so Execute returns while the dialog and collection
            // continue.
            collectDataService.GetAndSaveDataAsync(deviceModels, Owner).CrashOnFaulted();
        }
    }
}

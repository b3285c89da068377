/*
 * Moves device warranty data between the client's device cache and the warranty database facade.
 * TryGetDeviceWarrantyInfo turns cached device view models into DeviceData objects. UpdateAsync
 * sends the warranty fields of a DeviceData list back as database update records. A null return
 * from the read side means failure, while an empty list means no cached device had a database id.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceWarranty.Private.Data;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling;
using WindowsClientApi.DeviceHandling.DeviceWarranty;

namespace Client.Management.DeviceWarranty.Private.StorageService
{
    internal class StorageService : IStorageService
    {
        private readonly IDeviceWarrantyFacade deviceWarrantyFacade;
        private readonly IDeviceCache deviceCache;

        public StorageService(IDeviceWarrantyFacade deviceWarrantyFacade, IDeviceCache deviceCache)
        {
            this.deviceWarrantyFacade = deviceWarrantyFacade;
            this.deviceCache = deviceCache;
        }

        public List<DeviceData> TryGetDeviceWarrantyInfo()
        {
            try
            {
                var deviceList = this.deviceCache.Devices;
                // A missing list is logged as an error and returned as null, and callers must tell
                // that apart from an empty result.
                if (deviceList == null)
                {
                    Log.Error("Fail to get device info");
                    return null;
                }

                var devicesUpdateData = new List<DeviceData>(deviceList.Count);
                foreach (var deviceViewModel in deviceList)
                {
                    // Devices without a database id are left out, because DatabaseDeviceId is a
                    // non-nullable int that later identifies the row to update. As a result, the
                    // list can end up shorter than its initial capacity.
                    if (deviceViewModel.Device.Id != null)
                    {
                        devicesUpdateData.Add(new DeviceData((ServerId)deviceViewModel.Device.ServerId, deviceViewModel.Device.Id.Value, deviceViewModel.Device.MacAddress, deviceViewModel.Device.Model,
                            deviceViewModel.Device.FirmwareVersion, deviceViewModel.Device.DeviceWarranty.StartDate, deviceViewModel.Device.DeviceWarranty.ExpireDate,
                            deviceViewModel.Device.DeviceWarranty.ExpireDateExtended, deviceViewModel.Device.DeviceWarranty.WarrantyLastSync,
                            deviceViewModel.Device.DeviceWarranty.PendingReadyTime, deviceViewModel.Device.DeviceWarranty.WarrantyYears,
                            deviceViewModel.Device.DeviceWarranty.RmaReplacement, deviceViewModel.Device.DeviceWarranty.NoInfo, deviceViewModel.Device.DeviceWarranty.TelemetryServerTrackId));
                    }
                }

                return devicesUpdateData;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any non-fatal exception ends the whole read with null instead of a partial list.
                Log.Error("Exception at get device info");
                return null;
            }
        }

        public async Task UpdateAsync(List<DeviceData> devices, CancellationToken cancellationToken)
        {
            if (devices == null)
            {
                Log.Error("Parameter is null");
                return;
            }
            // Each record gets only the server id, database id and warranty fields. Firmware, MAC
            // address, model and telemetry track id are not sent.
            var updateInfo = new List<DeviceWarrantyDatabaseUpdateDto>(devices.Count);
            foreach (var device in devices)
            {
                updateInfo.Add(new DeviceWarrantyDatabaseUpdateDto((Guid)device.ServerId, device.DatabaseDeviceId, device.WarrantyStartDate, device.WarrantyExpireDate,
                    device.WarrantyExtended, device.WarrantyLastSync, device.WarrantyPendingReadyPrediction, device.WarrantyYears, device.WarrantyRmaReplacement,
                    device.WarrantyNoInfo));
            }

            try
            {
                // Cancellation is logged and swallowed, so a cancelled update returns normally.
                // Other exceptions from the facade reach the caller.
                await this.deviceWarrantyFacade.UpdateDatabaseAsync(updateInfo, cancellationToken);
            }
            catch (OperationCanceledException ex)
            {
                Log.Info($"OperationCanceledException at trying to update database: {ex}");
            }
        }
    }
}

/*
 * Carries what the firmware upgrade dialog needs: the devices, the available firmware, an optional
 * latest update time and a map from hardware id to model names. The constructor rejects null
 * devices, firmwares or map, and an empty device list. Afterwards Firmwares and LatestUpdate stay
 * settable, while Devices and the map do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Common.Firmware;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Firmware.Private.UI
{
    public class UpgradeFirmwareDialogParameters
    {
        public UpgradeFirmwareDialogParameters(
            IEnumerable<ManageableDeviceDto> devices,
            IList<FirmwareInfo> firmwares,
            DateTime? latestUpdate,
            IDictionary<Telvonex.Firmware.FirmwareInfo.HardwareId, IList<string>> hardwareIdToModelRelation)
        {
            HardwareIdToModelRelation = hardwareIdToModelRelation;
            Parameter.RequiresNotNull(devices);
            Parameter.RequiresNotNull(firmwares);
            Parameter.RequiresNotNull(hardwareIdToModelRelation);
            // latestUpdate is not checked and may be null.
            Parameter.Requires(devices.Any());

            Devices = devices;
            Firmwares = firmwares;
            LatestUpdate = latestUpdate;
        }

        public IEnumerable<ManageableDeviceDto> Devices { get; private set; }

        public IList<FirmwareInfo> Firmwares { get; set; }

        public DateTime? LatestUpdate { get; set; }

        public IDictionary<Telvonex.Firmware.FirmwareInfo.HardwareId, IList<string>> HardwareIdToModelRelation { get; private set; }
    }
}

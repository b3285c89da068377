using System.Collections.Generic;
using System.Linq;
using Client.Common.Firmware;
using Client.Management.Firmware.Private.UI;

namespace Client.Management.Firmware.Private
{
    /// <summary>
    /// Turns the device groups chosen in the upgrade dialog into one upgrade per device.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// Each device of a group gets the group's selected firmware and upgrade type; the groups must have a firmware selected.
        /// </summary>
        internal static IEnumerable<UpgradeInfo> ToUpgradeInfo(IEnumerable<DeviceGroupModel> deviceGroups)
        {
            return deviceGroups.SelectMany(group => group.Devices.Select(device => new UpgradeInfo(
                device.ServerId,
                device.Id.Value,
                group.SelectedFirmware.Model,
                group.SelectedFirmware.IsLatest,
                group.SelectedFirmwareUpgradeType)));
        }
    }
}

/*
 * Turns device DTOs into response device models, with each model tied to its parent zone.
 * AssignedDevices keeps only devices that have a parent, and ToDeviceModels reads Parent.Id, so it
 * needs that filtered list as input.
 */
using Lannetor.Component.BFF.Aam.Target.Models;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.BFF.Aam.Target.Extensions
{
    public static class DeviceExtensions
    {
        /// <summary>
        /// Returns a new list that keeps only the devices with a non-null Parent. An empty input
        /// gives an empty list.
        /// </summary>
        public static List<DeviceDto> AssignedDevices(this List<DeviceDto> devices)
        {
            return devices
                .Where(device => device.Parent != null)
                .ToList();
        }

        /// <summary>
        /// Maps each device in the same order, and passes the whole zone list so each device can
        /// find its parent zone.
        /// </summary>
        public static List<DeviceModel> ToDeviceModels(this List<DeviceDto> devices, List<ZoneTreeNode> zones)
        {
            return devices.Select(
                device => device.ToDeviceModel(zones))
                .ToList();
        }

        private static DeviceModel ToDeviceModel(this DeviceDto device, List<ZoneTreeNode> zones)
        {
            // UiDisabled comes from the first zone whose Id equals the parent's Id, and is false
            // if no zone matches. If Sources is null, DeviceSources is an empty array.
            return new DeviceModel 
            {
                Id = device.Id,
                NiceName = device.NiceName,
                Enabled = device.Enabled,
                Status = device.Status,
                Parent = device.Parent.Id,
                UiDisabled = zones.FirstOrDefault(z => z.Id == device.Parent.Id)?.UiDisabled ?? false,
                DeviceSources = device.Sources?.ToDeviceSourceModels()
                    ?? Array.Empty<DeviceSourceModel>()
            };
        }

        private static IEnumerable<DeviceSourceModel> ToDeviceSourceModels(this List<AudioSource> audioSources)
        {
            // Makes one source model for each audio source, in the same order.
            return audioSources.ConvertAll(audioSource => new DeviceSourceModel
            {
                Id = audioSource.Id,
                Name = audioSource.Name,
                Enabled = audioSource.Enabled
            });
        }
    }
}

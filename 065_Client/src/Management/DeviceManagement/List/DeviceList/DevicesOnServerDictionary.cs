/*
 * Holds device view models in two levels, first by server id and then by device id on that server,
 * so a device can be found or replaced by that pair. Add overwrites an entry with the same pair.
 * Remove drops a server's inner map once it is empty. Lookups return null or an empty list instead
 * of throwing when nothing matches. Add, Remove and the pair lookup reject a null device or an
 * empty server id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;

namespace Client.Management.DeviceManagement.List.DeviceList
{
    internal class DevicesOnServerDictionary
    {
        private Dictionary<ServerId, Dictionary<int, DeviceViewModel>> devicesOnServer;

        internal DevicesOnServerDictionary()
        {
            devicesOnServer = new Dictionary<ServerId, Dictionary<int, DeviceViewModel>>();
        }

        internal int Count
        {
            get
            {
                // Sums the inner map sizes; for example, servers holding 3 and 2 devices give 5.
                return devicesOnServer.Values.Aggregate(0, (totalCount, serverWithDevices) => totalCount += serverWithDevices.Count);
            }
        }

        internal void Add(DeviceViewModel device)
        {
            Validate(device);

            if (!devicesOnServer.TryGetValue(device.ServerId, out Dictionary<int, DeviceViewModel> devicesWithIdsOnServer))
            {
                devicesWithIdsOnServer = new Dictionary<int, DeviceViewModel>();
                devicesOnServer[device.ServerId] = devicesWithIdsOnServer;
            }

            devicesWithIdsOnServer[device.DeviceId.Id] = device;
        }

        internal void Remove(DeviceViewModel device)
        {
            Validate(device);

            if (devicesOnServer.TryGetValue(device.ServerId, out Dictionary<int, DeviceViewModel> devicesWithIdsOnServer))
            {
                devicesWithIdsOnServer.Remove(device.DeviceId.Id);

                // Because no empty inner map is kept, every server key present has at least one
                // device.
                if (!devicesWithIdsOnServer.Any())
                {
                    devicesOnServer.Remove(device.ServerId);
                }
            }
        }

        internal DeviceViewModel Get(ServerId serverId, int deviceId)
        {
            Validate(serverId, deviceId);

            if (devicesOnServer.TryGetValue(serverId, out Dictionary<int, DeviceViewModel> devicesForServer) && devicesForServer.TryGetValue(deviceId, out DeviceViewModel device))
            {
                return devicesOnServer[serverId][deviceId];
            }

            return null;
        }

        internal IEnumerable<DeviceViewModel> Get(ServerId serverId)
        {
            if(devicesOnServer.TryGetValue(serverId, out Dictionary<int, DeviceViewModel> devicesWith))
            {
                // Returns the live Values view of the inner map, so later adds or removes on that
                // server show through it.
                return devicesWith.Values;
            }
            return new List<DeviceViewModel>();
        }

        private static void Validate(DeviceViewModel device)
        {
            ArgumentNullException.ThrowIfNull(device);
            Validate(device.ServerId, device.DeviceId.Id);
        }

        private static void Validate(ServerId serverId, int? deviceId)
        {
            // ServerId.Empty counts as no server and is rejected with an ArgumentException.
            if (serverId == ServerId.Empty)
            {
                throw new ArgumentException("Device must have a server ID", nameof(serverId));
            }

            if (!deviceId.HasValue)
            {
                throw new ArgumentNullException(nameof(deviceId));
            }
        }
    }
}

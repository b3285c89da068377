/*
 * Aggregates COM device sightings between telemetry flushes and remembers which port name last
 * pointed to which Plug and Play id. Both keys are compared case-insensitively. Discovery feeds
 * RegisterDevices, and a command run resolves its port with TryResolveDevice before calling
 * RegisterCommandExecution. Flush hands the accumulated entries to the telemetry source and starts
 * a new round. Every dictionary access runs under syncRoot.
 */
using Telvonex.Core.DependencyInjection;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge;
using System.Collections.Generic;
using System.Linq;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering.Private
{
    [SingleInstance]
    internal class ComDeviceTelemetryCollector : IComDeviceTelemetryCollector
    {
        private readonly Dictionary<string, ComDeviceSeenInfo> deviceSeenInfos = new(System.StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, string> portToDeviceMap = new(System.StringComparer.OrdinalIgnoreCase);

        private readonly object syncRoot = new();

        public void RegisterDevices(IEnumerable<ComDevice> devices)
        {
            if (devices is null)
            {
                return;
            }

            lock (syncRoot)
            {
                foreach (ComDevice device in devices)
                {
                    // Devices without a Plug and Play id can't be keyed, so they are neither
                    // counted nor mapped to a port.
                    if (string.IsNullOrEmpty(device.PnpDeviceId))
                    {
                        continue;
                    }

                    // A first sighting creates the entry with SeenCount 1 and keeps that device
                    // object. Later sightings only raise the count, so the stored name and port
                    // stay from the first sighting.
                    if (!deviceSeenInfos.TryGetValue(device.PnpDeviceId, out ComDeviceSeenInfo? info))
                    {
                        info = new(device);

                        deviceSeenInfos[device.PnpDeviceId] = info;
                    }
                    else
                    {
                        info.RegisterSighting();
                    }

                    // Trimming and upper-casing make ' com3' and 'COM3' one key, and
                    // TryResolveDevice normalizes the same way.
                    string? normalized = device.PortName?.Trim().ToUpperInvariant();

                    if (!string.IsNullOrEmpty(normalized))
                    {
                        // Overwriting is intentional: if a port changes hands, last writer wins.
                        portToDeviceMap[normalized] = device.PnpDeviceId;
                    }
                }
            }
        }

        public void RegisterCommandExecution(ComDeviceSeenInfo deviceSeenInfo)
        {
            lock (syncRoot)
            {
                deviceSeenInfo.RegisterCommandExecution();
            }
        }

        public bool TryResolveDevice(string portName, out ComDeviceSeenInfo? info)
        {
            lock (syncRoot)
            {
                // portName must not be null. A hit needs both the port mapping and an entry for
                // the mapped device id.
                string normalized = portName.Trim().ToUpperInvariant();

                if (portToDeviceMap.TryGetValue(normalized, out string? pnpDeviceId) &&
                    deviceSeenInfos.TryGetValue(pnpDeviceId, out ComDeviceSeenInfo? found))
                {
                    info = found;

                    return true;
                }
            }

            info = null!;

            return false;
        }

        /// <summary>
        /// Returns a snapshot of all the devices collected since the last flush and removes both the per-device
        /// sighting counters and the port-to-device mappings in a single atomic operation.
        /// </summary>
        /// <returns>The snapshot of collected devices (empty collection when nothing was collected).</returns>
        public IReadOnlyCollection<ComDeviceSeenInfo> Flush()
        {
            lock (syncRoot)
            {
                List<ComDeviceSeenInfo> snapshot =
                    deviceSeenInfos.Values.ToList();

                deviceSeenInfos.Clear();

                // Removes each port whose device id is not among the flushed entries. Ports
                // pointing to a flushed device stay mapped, but their entries were just cleared,
                // so resolving them misses until that device is registered again.
                foreach (string port in portToDeviceMap.Keys.Where(port => snapshot.All(info => info.ComDevice.PnpDeviceId != portToDeviceMap[port])).ToList())
                {
                    portToDeviceMap.Remove(port);
                }

                return snapshot;
            }
        }
    }
}

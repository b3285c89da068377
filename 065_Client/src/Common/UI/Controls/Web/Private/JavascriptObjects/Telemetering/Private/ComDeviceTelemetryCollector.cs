/*
 * Accumulates COM device sightings and command counts between telemetry flushes, keyed by PnP
 * device id. It also keeps a port-name index, so that a command sent to a port can be credited to
 * its device. Both dictionaries compare keys ignoring case, and every access happens under
 * syncRoot. Flush hands back the collected entries and starts a new period, leaving the port index
 * partly in place.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private;

[SingleInstance]
internal class ComDeviceTelemetryCollector : IComDeviceTelemetryCollector
{
    /// <summary>
    /// Maps PnP device id to its counters, and is emptied by every Flush.
    /// </summary>
    private readonly Dictionary<string, ComDeviceSeenInfo> deviceSeenInfos = new (StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Maps a trimmed, upper-cased port name to a PnP device id. Registering the same port again
    /// overwrites the earlier id.
    /// </summary>
    private readonly Dictionary<string, string> portToDeviceMap = new (StringComparer.OrdinalIgnoreCase);
    private readonly object syncRoot = new object();

    public void RegisterDevices(IEnumerable<ComDevice> devices)
    {
        if (devices == null)
        {
            return;
        }

        lock (this.syncRoot)
        {
            foreach (var device in devices)
            {
                // Devices without a PnP id are skipped entirely, including their port mapping.
                if (!string.IsNullOrEmpty(device.PnpDeviceId))
                {
                    if (!this.deviceSeenInfos.TryGetValue(device.PnpDeviceId, out ComDeviceSeenInfo value))
                    {
                        value = new ComDeviceSeenInfo(device);
                        this.deviceSeenInfos[device.PnpDeviceId] = value;
                    }
                    else
                    {
                        value.RegisterSighting();
                    }

                    // Normalised the same way as in TryResolveDevice so lookups match, e.g. " com3
                    // " becomes "COM3".
                    string portKey = device.PortName?.Trim().ToUpperInvariant();
                    if (!string.IsNullOrEmpty(portKey))
                    {
                        this.portToDeviceMap[portKey] = device.PnpDeviceId;
                    }
                }
            }
        }
    }

    public void RegisterCommandExecution(ComDeviceSeenInfo deviceSeenInfo)
    {
        lock (this.syncRoot)
        {
            // Locking here as well keeps the increment ordered with Flush taking its snapshot.
            deviceSeenInfo.RegisterCommandExecution();
        }
    }

    public bool TryResolveDevice(string portName, out ComDeviceSeenInfo info)
    {
        lock (this.syncRoot)
        {
            // portName must not be null.
            string normalisedPort = portName.Trim().ToUpperInvariant();
            if (this.portToDeviceMap.TryGetValue(normalisedPort, out string deviceId)
                && this.deviceSeenInfos.TryGetValue(deviceId, out info))
            {
                return true;
            }
        }

        info = null;

        return false;
    }
    
    public IReadOnlyCollection<ComDeviceSeenInfo> Flush()
    {
        lock (this.syncRoot)
        {
            var snapshot = new List<ComDeviceSeenInfo>(this.deviceSeenInfos.Values);
            this.deviceSeenInfos.Clear();

            // A port is kept only if its device is in this period's snapshot, so ports whose
            // device was not registered since the previous flush are dropped now. Kept ports still
            // point at ids whose entries were just cleared, so they resolve again only after the
            // device is registered anew.
            foreach (var port in new List<string>(this.portToDeviceMap.Keys))
            {
                if (snapshot.TrueForAll(info => info.ComDevice.PnpDeviceId != this.portToDeviceMap[port]))
                {
                    this.portToDeviceMap.Remove(port);
                }
            }
            
            return snapshot;
        }
    }
}

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Extensions;
using CA.Core.Telemetering;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;

/// <summary>
/// Collects COM device telemetry during a browser session and can flush the collected data as telemetry measurements on demand.
/// Ownership: one instance per browser/tab session (not a global singleton) to avoid double counting and cross-contamination.
/// </summary>
internal interface IComDeviceTelemetryCollector
{
    /// <summary>
    /// Registers available COM ports during discovery.
    /// For new devices, sets Name. For existing devices, fills in missing fields from the incoming snapshot.
    /// </summary>
    /// <param name="list">List of detected COM devices.</param>
    void RegisterDevices(IEnumerable<ComDevice> list);

    /// <summary>
    /// Registers command execution statistics.
    /// </summary>
    /// <param name="device">Device seen info.</param>
    void RegisterCommandExecution(ComDeviceSeenInfo device);

    /// <summary>
    /// Resolves device info by port name using the internal dictionary.
    /// </summary>
    /// <param name="portName">Port name, e.g., "COM3".</param>
    /// <param name="info">Resolved device info if found.</param>
    /// <returns>True if found.</returns>
    bool TryResolveDevice(string portName, out ComDeviceSeenInfo? info);

    /// <summary>
    /// Logs all collected telemetry and then clears internal storage.
    /// </summary>
    /// <returns>List of logged telemetry items.</returns>
    IReadOnlyCollection<ComDeviceSeenInfo> Flush();
}

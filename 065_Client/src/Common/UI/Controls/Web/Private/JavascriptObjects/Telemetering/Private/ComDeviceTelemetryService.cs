/*
 * Converts the collector's per-period device counters into one telemetry record per device
 * whenever the telemetry pipeline asks. Each call flushes the collector, so records cover only
 * devices registered since the previous call, and each device appears at most once per call. It
 * reports true for SendTelemetryBeforeClosing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private;

[SingleInstance]
internal class ComDeviceTelemetryService : ITelemetrySource
{
    private readonly IComDeviceTelemetryCollector comDeviceTelemetryCollector;

    public ComDeviceTelemetryService(IComDeviceTelemetryCollector collector)
    {
        this.comDeviceTelemetryCollector = collector;
    }

    public bool SendTelemetryBeforeClosing => true;

    public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
    {
        // Cancellation is checked only before the flush, so counters are never cleared and then
        // dropped by a late cancellation.
        ct.ThrowIfCancellationRequested();

        IReadOnlyCollection<ComDeviceSeenInfo> usedDevices = this.comDeviceTelemetryCollector.Flush();
        List<TelemetryRecord> records = new List<TelemetryRecord>();
        foreach (var deviceInfo in usedDevices)
        {
            // Null text fields are sent as empty strings. Counts are formatted with the invariant
            // culture so their digits never depend on the user's locale.
            records.Add(new TelemetryRecord
            {
                Category = TelemetryCategory.CommunicationAgent,
                Label = "UsbDeviceUsage",
                Properties = new TelemetryProperties()
                {
                    { TelemetryProperty.UsbDeviceId, deviceInfo.ComDevice.PnpDeviceId ?? string.Empty },
                    { TelemetryProperty.UsbDeviceName, deviceInfo.ComDevice.Name ?? string.Empty },
                    { TelemetryProperty.UsbDeviceDescription, deviceInfo.ComDevice.Description ?? string.Empty },
                    { TelemetryProperty.UsbDevicePortName, deviceInfo.ComDevice.PortName ?? string.Empty },
                    { TelemetryProperty.UsbDeviceSeenCount, deviceInfo.SeenCount.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { TelemetryProperty.UsbDeviceCommandExecutionCount, deviceInfo.CommandExecutionCount.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                }
            });
        }
        
        return Task.FromResult((IEnumerable<TelemetryRecord>)records);
    }
}

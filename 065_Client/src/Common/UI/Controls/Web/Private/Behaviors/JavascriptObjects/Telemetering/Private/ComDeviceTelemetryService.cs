/*
 * Turns the COM device counters from the collector into telemetry records, one per device, under
 * the UsbBridge category with the label UsbDeviceUsage. Each call flushes the collector, so a
 * record covers only activity since the previous call, and a call with nothing new returns an
 * empty list.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering.Private
{
    [SingleInstance]
    internal class ComDeviceTelemetryService : ITelemetrySource
    {
        private readonly IComDeviceTelemetryCollector comDeviceTelemetryCollector;

        public ComDeviceTelemetryService(IComDeviceTelemetryCollector collector)
        {
            comDeviceTelemetryCollector = collector;
        }

        public bool SendTelemetryBeforeClosing => true;

        /// <summary>Returns all the USB device-usage data aggregated while the application was running.</summary>
        /// <param name="ct"><see cref="CancellationToken"/>.</param>
        /// <returns>USB device-usage telemetry records.</returns>
        public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
        {
            // Cancellation is checked only before the flush. Once the collector is emptied, the
            // records are built and returned.
            ct.ThrowIfCancellationRequested();

            IReadOnlyCollection<ComDeviceSeenInfo> infos =
                comDeviceTelemetryCollector.Flush();

            List<TelemetryRecord> results = new();

            foreach (ComDeviceSeenInfo info in infos)
            {
                // Missing strings become empty so every record carries all six properties. Counts
                // use the invariant culture so their text doesn't depend on the user's locale.
                TelemetryRecord record = new()
                {
                    Category = TelemetryCategory.UsbBridge,
                    Label = "UsbDeviceUsage",
                    Properties = new()
                    {
                        { TelemetryProperty.ComHardwareId, info.ComDevice.PnpDeviceId ?? string.Empty  },

                        { TelemetryProperty.ComDeviceName, info.ComDevice.Name ?? string.Empty  },

                        { TelemetryProperty.ComDeviceDescription, info.ComDevice.Description ?? string.Empty  },

                        { TelemetryProperty.ComPortName, info.ComDevice.PortName ?? string.Empty  },

                        { TelemetryProperty.ComDeviceSeenCount, info.SeenCount.ToString(CultureInfo.InvariantCulture) },

                        { TelemetryProperty.ComDeviceCommandExecutionCount, info.CommandExecutionCount.ToString(CultureInfo.InvariantCulture) },
                    }
                };

                results.Add(record);
            }

            // All work is synchronous, and the list is wrapped in an already completed task.
            return Task.FromResult<IEnumerable<TelemetryRecord>>(results);
        }
    }
}

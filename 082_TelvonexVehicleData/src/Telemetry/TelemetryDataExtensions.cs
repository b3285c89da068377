/*
 * Collects reported errors in a TelemetryData's Exceptions map, keyed by stack trace, so repeats
 * from one place merge into one entry holding a count and the distinct messages seen.
 */
using Telvonex.Vehicle.Data.Telemetry.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telvonex.Vehicle.Data.Telemetry
{
    static class TelemetryDataExtensions
    {
        internal static readonly object dictionaryLock = new object();
        public static void AddOrUpdateTelemetryErrors(this TelemetryData telemetryData, string errorMessage, string stackTrace)
        {
            // One static lock guards every TelemetryData instance, serialising all callers and the
            // telemetry service's sending and resetting of the errors.
            lock (dictionaryLock)
            {
                // A new stack trace gets an entry with Count 1; a null errorMessage throws
                // NullReferenceException at its ToString call.
                if (!telemetryData.Exceptions.ContainsKey(stackTrace))
                {
                    telemetryData.Exceptions.Add(stackTrace, new TelemetryExceptionInfo
                    {
                        Messages = new List<string> { errorMessage.ToString(CultureInfo.InvariantCulture) },
                        Count = 1
                    }
                    );
                }
                else
                {
                    // Messages stay distinct but Count rises on every call: the same trace
                    // reported with "A", "B", "A" ends with Count 3 and Messages [A, B].
                    if (!telemetryData.Exceptions[stackTrace].Messages.Contains(errorMessage.ToString(CultureInfo.InvariantCulture)))
                        telemetryData.Exceptions[stackTrace].Messages.Add(errorMessage.ToString(CultureInfo.InvariantCulture));

                    telemetryData.Exceptions[stackTrace].Count += 1;
                }
            }
        }
    }
}

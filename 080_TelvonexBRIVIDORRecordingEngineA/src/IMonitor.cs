/*
 * Contract for a monitored component: its id, state flags, last error, measurables and properties
 * for the report, plus async start from a given time and stop.
 */
using Telvonex.Brividor.RecordingEngineAmp.Reports;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telvonex.Brividor.RecordingEngineAmp
{
    interface IMonitor
    {
        string Id { get; }

        bool IsInitialized { get; }

        bool IsRunning { get; }

        Error Error { get; }

        List<Measurable> Measurables { get; }

        Dictionary<string, string> Properties { get; }

        Task StartAsync(DateTime startTime);

        Task StopAsync();
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceControl.Components.NetworkLogging
{
    /// <summary>
    /// Network capture with Wireshark's dumpcap while the token is not cancelled (WiresharkService).
    /// </summary>
    public interface IWiresharkService
    {
        event EventHandler<EventArgs> MonitoringStateChanged;
        bool IsEnabled { get; }
        Task StartNetworkMonitoringAsync(string logFilePath, CancellationToken ct);
        bool IsAvailable();
    }
}

using System;
using System.Threading.Tasks;

namespace ServiceControl.Service
{
    /// <summary>
    /// Starts and stops the product's service directly (ServiceControlService).
    /// </summary>
    public interface IServiceControlService
    {
        bool IsServiceRunning { get; }
        Task<bool> StopServiceAsync();
        Task<bool> StartServiceAsync(TimeSpan timeout);
    }
}

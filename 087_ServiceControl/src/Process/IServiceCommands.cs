using System;
using System.Threading;
using System.Threading.Tasks;
using ServiceControl.Data;

namespace ServiceControl.Process
{
    /// <summary>
    /// Runs the service commands through the product's admin console (ServiceCommands).
    /// </summary>
    public interface IServiceCommands
    {
        event EventHandler IsCommandInProgressChanged;
        bool IsCommandInProgress { get; }
        SemaphoreSlim Semaphore { get; }
        Task<ServiceCommandResult> StartAsync();
        Task<ServiceCommandResult> StopAsync();
        Task<ServiceCommandResult> RestartAsync();
        Task<ServiceCommandResult> SaveAsync(ServerSettings serverSettings, bool rebootRequired);
        Task<ServiceCommandResult> ExecConsoleWithProgressReportingAsync(string args);
    }
}

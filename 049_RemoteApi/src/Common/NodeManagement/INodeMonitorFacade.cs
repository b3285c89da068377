/*
 * Starts node monitoring and lets its interval be set asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace WindowsClientApi.Common.NodeManagement
{
    public interface INodeMonitorFacade
    {
        void StartMonitoring();

        Task SetMonitoringIntervalAsync(TimeSpan interval);
    }
}

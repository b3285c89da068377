using System.Collections.Generic;
using System.Threading.Tasks;
using DatabaseMaintenance;
using Telvonex.Core.Threading;

namespace ServiceControl.Database
{
    /// <summary>
    /// Database maintenance of the server databases (DatabaseMaintenanceService).
    /// </summary>
    public interface IDatabaseMaintenanceService
    {
        Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync();
        Task<MaintenanceResult> MaintainDatabaseAsync(MaintenanceInfo maintenanceInfo, IPartialResult<MaintenanceProgress> maintenanceProgress);
        Task<bool> DiskHasEnoughSpaceAsync(long databaseSize);
        long GetMinimumFreeSpace(long databaseSize);
    }
}

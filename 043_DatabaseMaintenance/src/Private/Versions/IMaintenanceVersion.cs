/*
 * Contract for a maintenance strategy: IsCompatible tests a database's version and type, and
 * GetMaintenanceInformation builds the MaintenanceInfo that PerformMaintenanceAsync then consumes
 * while reporting progress.
 */
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private.Versions
{
    public interface IMaintenanceVersion
    {
        bool IsCompatible(int dbVersion, string dbType);

        MaintenanceInfo GetMaintenanceInformation(MaintenanceParameters parameters);

        Task<MaintenanceResult> PerformMaintenanceAsync(MaintenanceInfo maintenanceInfo,
            IPartialResult<MaintenanceProgress> partialResult);
    }
}

using Telvonex.Core.Threading;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private.MaintenanceScripts
{
    /// <summary>
    /// Jobs are picked by comparing the database version with From and To.
    /// </summary>
    public interface IMaintenanceJob
    {
        string JobName { get; }

        /// <summary>
        /// Allows the job to be parametrized in terms of when it should be executed
        /// in order to keep its self-containedness. "From" is inclusive.
        /// </summary>
        int From { get; }

        /// <summary>
        /// Allows the job to be parametrized in terms of when it should be executed
        /// in order to keep its self-containedness.
        /// </summary>
        int To { get; }

        Task ExecuteAsync(string connectionString, IPartialResult<MaintenanceProgress> partialResult);
    }
}

namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// The server's jobs: the list, cancelling, and the results of the client tasks that belong to a job.
    /// </summary>
    [ServiceContract]
    public interface IJobFacade
    {
        Task<IEnumerable<JobDto>> GetAllJobsAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Cancels each job, named by its server and job id.
        /// </summary>
        Task CancelAsync(IList<GuidDto> jobIds, CancellationToken ct);

        /// <summary>
        /// Cancels the jobs of the server that wait for a client task of this client.
        /// </summary>
        Task CancelJobsWithClientTasksAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Progress, message, result, failure or cancellation of a client task.
        /// </summary>
        Task SignalClientTaskResultAsync(ClientJobResultDto result, CancellationToken ct);
    }
}

namespace Client.Application.Tasks
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using Client.Management.Common.AggregatedCache;
	using WindowsClientApi.Common.LongRunning;

	/// <summary>
	/// Types can implement this to get a client-side representation of current jobs for user interfaces etc.
	/// </summary>
	public interface IServerJobCache : IAggregatedCache
	{
		/// <summary>
		/// Occurs when the jobs list has changed. Listener should not hold on to any moved or removed elements!
		/// </summary>
		event EventHandler<JobsChangedEventArgs> JobsChanged;

		/// <summary>
		/// Gets a specific job or null if not known.
		/// </summary>
		/// <param name="jobId">The guid of the job to get.</param>
		/// <returns>The job if known; null if the job is not known.</returns>
		ServerJobDto TryGetJob(Guid jobId);

		/// <summary>
		/// Checks if the current client owns the job.
		/// </summary>
		/// <param name="jobId">The guid of the job to check.</param>
		/// <returns>True if the current client is the owning client.</returns>
		Boolean IsOwnedByCurrentClient(Guid jobId);

		/// <summary>
		/// Gets all known jobs. This could be refreshed at any moment!
		/// </summary>
		/// <returns>The collection of jobs. Warning: not thread safe between calls!</returns>
		IEnumerable<ServerJobDto> GetAllJobs();

		/// <summary>
		/// Gets all jobs that the client might have to come back for later and which therefore should not be cleared from list.
		/// </summary>
		/// <param name="serverIds">The collection of servers to check.</param>
		/// <returns>The collection of job guids. Warning: not thread safe between calls!</returns>
		IEnumerable<Guid> GetAllPendingClientJobs(IList<ServerId> serverIds);

		/// <summary>
		/// Clears the completed jobs from the server, removing them without further notice.
		/// </summary>
		/// <param name="jobIds">The job IDs to delete.</param>
		void ClearJobs(IEnumerable<Guid> jobIds);

		/// <summary>
		/// Cancels the given jobs.
		/// </summary>
		/// <param name="jobIds">The job IDs to cancel.</param>
		Task CancelJobsAsync(IEnumerable<Guid> jobIds);
	}
}

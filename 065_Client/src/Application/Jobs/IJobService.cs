using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.Jobs;

/// <summary>
/// Cancelling and notifying work on server jobs, or on client tasks grouped by server.
/// </summary>
public interface IJobService
{
	/// <summary>
	///     Request to cancel all jobs of server jobs on its belonging server.
	/// </summary>
	Task CancelJobsAsync(IReadOnlyList<ServerJob> jobs, CancellationToken ct);

	/// <summary>
	///     Request to cancel all jobs of client tasks on the specified server.
	/// </summary>
	Task CancelJobsWithClientTasksAsync(ServerId serverId, CancellationToken ct);

	/// <summary>
	///     Show job complete notification for the specified job.
	/// </summary>
	/// <remarks>
	///     There is no guarantee that it will always be possible to shows notifications invoking this method.
	/// </remarks>
	void ShowNotification(ServerJob job, IViewModelBase owner = null);

	/// <summary>
	///     Open the job tab linked to the specified job.
	///     There is no guarantee that this method will actually open
	///     the tab.
	/// </summary>
	void OpenJob(ServerJob job, IViewModelBase owner);
}

using Telvonex.UI.Mvvm.ConcurrentCollection;
namespace Client.Application.Jobs;

/// <summary>
/// Tracks jobs on the servers and tasks started by the user through the client.
/// </summary>
public interface IClientJobScheduler
{
	/// <summary>
	/// Collection of jobs currently on the servers.
	/// <remarks>
	/// The collection will automatically be updated when jobs
	/// are added or removed on any of the servers.
	/// </remarks>
	/// </summary>
	IConcurrentObservableCollection<ServerJob> Jobs { get; }

	/// <summary>
	/// The currently running or pending user client tasks.
	/// </summary>
	IConcurrentObservableCollection<IClientTask> Tasks { get; }

	/// <summary>
	/// Start listen to jobs being added or removed on connected servers
	/// </summary>
	void Start();

	/// <summary>
	/// Stop listen to jobs being added or removed on connected servers
	/// </summary>
	void Stop();

	/// <summary>
	/// Register user driver client jobs.
	/// </summary>
	/// <remarks>
	/// Registered client jobs can be <see cref="IClientTask.Cancel"/>
	/// and <see cref="IClientTask.HasBeenStarted"/> can be inspected
	/// to show information to the user.
	/// </remarks>
	void RegisterClientTask(params IClientTask[] clientTasks);

	/// <summary>
	/// Unregister user driver client jobs.
	/// </summary>
	/// <remarks>
	/// Call UnRegisterClientTask when the associated driver jobs are
	/// considered to be done, successful or aborted.
	/// </remarks>
	void UnRegisterClientTask(params IClientTask[] clientTasks);
}

using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Jobs;
namespace Client.Application.Jobs;

/// <summary>
/// Disposable, so event handlers and resources end with the task; unregister it from the scheduler
/// first.
/// </summary>
public interface IClientTask : IDisposable
{
	/// <summary>
	///     Unique identifier for one single execution of the custom job.
	/// </summary>
	Guid TaskId { get; }

	/// <summary>
	/// Instance of the single servers the job is executed for.
	/// </summary>
	IReadOnlyList<ServerId> ServerIds { get; }

	/// <summary>
	/// Has the task been started.
	/// </summary>
	bool HasBeenStarted { get; set; }

	/// <summary>
	/// Each event carries the task's latest value, so a subscriber can show result, message,
	/// progress and failure.
	/// </summary>
	event EventHandler<ClientTaskEventArgs<ClientTaskResultDto>> ResultChanged;
	event EventHandler<ClientTaskEventArgs<string>> MessageChanged;
	/// <summary>
	/// Progress is reported as a double.
	/// </summary>
	event EventHandler<ClientTaskEventArgs<double>> ProgressChanged;
	event EventHandler<ClientTaskEventArgs<Exception>> ExceptionChanged;

	/// <summary>
	/// Cancel all execution of the request job.
	/// </summary>
	void Cancel();

	/// <summary>
	/// Cancel the job execution for a single servers if possible
	/// or stop tracking the result if the job of that
	/// servers has already been started.
	/// </summary>
	bool TryCancel(ServerId serverId);

	/// <summary>
	/// Remove the specified servers from the total client job.
	/// </summary>
	void RemoveServer(ServerId serverId);

	/// <summary>
	/// Has the client job gotten results from all
	/// servers, i.e. has it been cancelled or completed On all servers?
	/// </summary>
	bool HasAllServerResults();

	/// <summary>
	/// Parameters are kept per server, so a task spanning several servers can pass each one
	/// different values.
	/// </summary>
	void AddParameter(ServerId serverId, JobParameterDto parameter);

	/// <summary>
	///     Invoking method behind the client job.
	/// </summary>
	/// <returns>A task with the job result.</returns>
	Task<ClientTaskResultDto> ExecuteAsync();
}

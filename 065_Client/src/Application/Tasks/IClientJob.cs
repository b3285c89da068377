namespace Client.Application.Tasks
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using WindowsClientApi.Common.LongRunning;

	/// <summary>
	/// Provides logic for communicating with a server job. The object should be disposed after the task is done.
	/// </summary>
	public interface IClientJob : IDisposable
	{
		/// <summary>
		/// Callback that checks if the task being performed should abort.
		/// </summary>
		Boolean IsAborted { get; }

		/// <summary>
		/// Register to wait for the server to think we can start processing the job.
		/// Should be called before starting any other work to avoid race condition
		/// where task starts while we are doing other startup work.
		/// </summary>
		void Register(Guid handle);

		/// <summary>
		/// Wait for the server to start us.
		/// This happens when the server has prepared the rest of the actions for the task.
		/// </summary>
		Task<InitializedClientJob> WaitForStartAsync(Guid handle);

		/// <summary>
		/// Reports client progress to server.
		/// </summary>
		/// <param name="handle">The task's handle.</param>
		/// <param name="percent">How much we have finished of what we are supposed to do.</param>
		/// <param name="ct">Cancellation token that is canceled when the client tries to cancel the task.</param>
		Task ReportClientProgressAsync(Guid handle, int percent, CancellationToken ct);

		/// <summary>
		/// Reports to the server that the client is done.
		/// </summary>
		/// <param name="handle">The task's handle.</param>
		/// <param name="result">Results from no longer needed processes.</param>
		/// <param name="ct">Cancellation token that is canceled when the client tries to cancel the task.</param>
		Task ReportClientFinishedAsync(Guid handle, ClientPlaceholderResultDto result, CancellationToken ct);

		/// <summary>
		/// Reports to the server that the client is done with an error.
		/// </summary>
		/// <param name="handle">The task's handle.</param>
		/// <param name="ct">Cancellation token that is canceled when the client tries to cancel the task.</param>
		Task ReportClientErrorAsync(Guid handle, CancellationToken ct);

		/// <summary>
		/// Reports to the server that the client has results.
		/// </summary>
		/// <param name="handle">The task's handle.</param>
		/// <param name="result">The task result.</param>
		/// <param name="ct">Cancellation token that is canceled when the client tries to cancel the task.</param>
		Task ReportClientResultAsync(Guid handle, ClientPlaceholderResultDto result, CancellationToken ct);
	}
}

namespace Client.Application.Tasks.Private.TaskList
{
	using Telvonex.UI.Mvvm;
	using WindowsClientApi.Common.LongRunning;

	/// <summary>
	/// Provides a result window view model for a type of long running task.
	/// 
	/// Importer/exporter have generic results windows, but each other task type has to have it's own.
	/// </summary>
	public interface ITaskResultListControlViewModelProvider
	{
		/// <summary>
		/// Provide the result view model for the specified task type.
		/// </summary>
		/// <param name="serverJobDto">The job the slot is in.</param>
		/// <returns>The view model to show the progress in the task list.</returns>
		ViewModelBase Provide(ServerJobDto serverJobDto);
	}
}

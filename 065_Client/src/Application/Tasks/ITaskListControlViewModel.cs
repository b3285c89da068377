namespace Client.Application.Tasks
{
	using System;
	using System.Collections.ObjectModel;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
	using Client.Application.Tasks.Private.TaskList;

	/// <summary>
	/// Interface for TaskListControlViewModel.
	/// </summary>
	public interface ITaskListControlViewModel
	{
		/// <summary>
		/// Gets a list of currently running tasks.
		/// </summary>
		IConcurrentObservableCollection<TaskViewModel> Tasks { get; }

		/// <summary>
		/// Occurs when opening a task.
		/// </summary>
		event EventHandler<EventArgs> OpenTaskTab;

		/// <summary>
		/// Gets the selected items.
		/// </summary>
		ObservableCollection<Object> SelectedItems { get; }

		/// <summary>
		/// Gets a value indicating whether there are any visible context menu options.
		/// </summary>
		Boolean HasContextMenuOptions { get; }

		/// <summary>
		/// Opens an existing task tab.
		/// </summary>
		ICommand ShowCommand { get; }

		/// <summary>
		/// Clears finished tasks - both from this Client and from the Server.
		/// </summary>
		ICommand ClearCommand { get; }

		/// <summary>
		/// Cancels a running task.
		/// </summary>
		ICommand CancelCommand { get; }
	}
}

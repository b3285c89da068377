/*
 * Backs the view shown when logging on to several servers fails. GetResultAsync stores the
 * results, refreshes all bindings and returns a task. The retry or change-servers command
 * completes that task with the user's choice. The status dialog command comes from the supplied
 * provider, which is given this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Commands;
using Client.Properties;
using CA.Core.Properties;

namespace Client.Application.LogOn.Private.UI
{
	public class MultipleLogOnFailedControlViewModel : ViewModelBase, IMultipleLogOnFailedControlViewModel
	{
		private readonly ICommand retryCommand;
		private readonly ICommand showServerStatusDialogCommand;
		private readonly ICommand changeServersCommand;

		private IList<LogOnResult> logOnResults;

		private TaskCompletionSource<MultipleLogOnFailedControlResult> taskCompletionSource;

		public MultipleLogOnFailedControlViewModel(Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider)
		{
			this.retryCommand = new RelayCommand(() => this.Retry());
			this.changeServersCommand = new RelayCommand(() => this.ChangeServers());

			this.showServerStatusDialogCommand = showServerStatusDialogCommandProvider(this);
		}

		public ICommand RetryCommand
		{
			get { return this.retryCommand; }
		}


		public ICommand ShowServerStatusDialogCommand
		{
			get { return this.showServerStatusDialogCommand; }
		}

		public ICommand ChangeServersCommand
		{
			get { return this.changeServersCommand; }
		}

		public string ConnectionDescription
		{
			// Formats the count of all stored results, whatever their result codes. For example,
			// three results produce the message with 3.
			get { return Resources.LogOnPage_MultiServerFailed.FormatUI(this.logOnResults.Count()); }
		}

		public Task<MultipleLogOnFailedControlResult> GetResultAsync(IEnumerable<LogOnResult> logOnResults)
		{
			// Copies the results into a list, so the caller's sequence is enumerated once and the
			// count stays fixed.
			this.logOnResults = logOnResults.ToList();
			NotifyAllPropertiesChanged();

			this.taskCompletionSource = new TaskCompletionSource<MultipleLogOnFailedControlResult>();
			return this.taskCompletionSource.Task;
		}

		private void ChangeServers()
		{
			Log.Info("ControlEvent - Changing servers");

			var result = new MultipleLogOnFailedControlResult(false);
			// Changing servers answers false and retry answers true. A second click finds the task
			// already complete and has no effect.
			this.taskCompletionSource.TrySetResult(result);
		}

		private void Retry()
		{
			Log.Info("ControlEvent - Retrying log on");

			var result = new MultipleLogOnFailedControlResult(true);
			this.taskCompletionSource.TrySetResult(result);
		}
	}
}

/*
 * Backs the progress view shown while logging on. DisplayProgress must be called before Cancel can
 * work, because it stores the caller's cancellation source. It also sets the description text from
 * IConnectionDescriptionService and starts a delay that reveals that text later.
 * HandlePartialResult counts failed results, ShowConnectionError replaces the error text, and the
 * cancel command cancels the stored source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Commands;
using Client.Properties;
using CA.Core.Properties;

namespace Client.Application.LogOn.Private.UI
{
	public class ConnectingControlViewModel : ViewModelBase, IConnectingControlViewModel
	{
		private readonly IConnectionDescriptionService connectionDescriptionService;
		/// <summary>
		/// Each DisplayProgress call hides the description and shows it again once this two-second
		/// delay has passed.
		/// </summary>
		private readonly TimeSpan showConnectionDescriptionDelay = TimeSpan.FromSeconds(2);

		private readonly RelayCommand cancelCommand;
		private readonly ICommand showServerStatusDialogCommand;

		private int serversWithErrors;
		private CancellationTokenSource cancellationTokenSource;

		public ConnectingControlViewModel(
			IConnectionDescriptionService connectionDescriptionService,
			Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider)
		{
			this.connectionDescriptionService = connectionDescriptionService;

			IsCancelEnabled = true;
			this.cancelCommand = new RelayCommand(() => this.Cancel());

			this.showServerStatusDialogCommand = showServerStatusDialogCommandProvider(this);
		}

		public ICommand CancelCommand
		{
			get { return this.cancelCommand; }
		}

		public ICommand ShowServerStatusDialogCommand
		{
			get { return this.showServerStatusDialogCommand; }
		}

		public string ConnectionDescription
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public bool IsCancelEnabled
		{
			get { return this.Get<bool>(); }
			set { this.Set(value); }
		}

		public string ErrorDescription
		{
			get { return this.Get<string>(); }
			private set { this.Set(value); }
		}

		public bool IsShowingConnectionDescription
		{
			get { return this.Get<bool>(); }
			private set { this.Set(value); }
		}

		public bool IsShowingError
		{
			get { return this.Get<bool>(); }
			private set { this.Set(value); }
		}

		public void DisplayProgress(CancellationTokenSource cts, ChosenServers chosenServers)
		{
			Parameter.RequiresNotNull(cts);
			Parameter.RequiresNotNull(chosenServers);

			this.cancellationTokenSource = cts;

			this.ConnectionDescription = this.connectionDescriptionService.GetProgressDescription(chosenServers);
			// DisplayProgress does not wait for the delay. The delay task keeps running with
			// CrashOnFaulted attached.
			this.ShowDescriptionAfterWaitingAsync().CrashOnFaulted();

			// Resets the failure count and hides the error, so a new attempt starts from zero
			// failures.
			this.serversWithErrors = 0;
			this.IsShowingError = false;
		}

		public void HandlePartialResult(LogOnResult logOnResult)
		{
			if (logOnResult.ResultCode != LogOnResultCode.Success)
			{
				this.serversWithErrors++;
				this.IsShowingError = true;
			}

			// The text is rebuilt from the running count on every partial result, including
			// successes. For example, after two failures and one success it is formatted with 2.
			this.ErrorDescription = Resources.LogOnPage_ServersWithErrors.FormatUI(this.serversWithErrors);
		}

		public void ShowConnectionError(string message)
		{
			Parameter.RequiresNotNull(message);

			this.ErrorDescription = message;
			this.IsShowingError = true;
		}

		private async Task ShowDescriptionAfterWaitingAsync()
		{
			this.IsShowingConnectionDescription = false;
			await Task.Delay(this.showConnectionDescriptionDelay);
			this.IsShowingConnectionDescription = true;
		}

		private void Cancel()
		{
			Log.Info("ControlEvent - Canceling log on");
			// Calling Cancel before any DisplayProgress call fails this check, because no source
			// has been stored yet.
			Asserter.Requires(this.cancellationTokenSource != null);
			this.cancellationTokenSource.Cancel();
		}
	}
}

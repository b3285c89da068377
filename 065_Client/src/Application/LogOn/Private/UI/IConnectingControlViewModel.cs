/*
 * View model for the screen shown while connecting. DisplayProgress takes the cancellation source
 * and the chosen servers, HandlePartialResult takes individual log-on results, and
 * ShowConnectionError shows a failure message; it also exposes cancel and server status commands.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Windows.Input;
using System.Threading;

namespace Client.Application.LogOn.Private.UI;

public interface IConnectingControlViewModel : IViewModelBase, INotifyPropertyChanged
{
	ICommand CancelCommand { get; }

	string ConnectionDescription { get; set; }

	bool IsCancelEnabled { get; set; }

	bool IsShowingConnectionDescription { get; }

	ICommand ShowServerStatusDialogCommand { get; }

	void DisplayProgress(CancellationTokenSource cts, ChosenServers chosenServers);

	void HandlePartialResult(LogOnResult logOnResult);

	void ShowConnectionError(string message);
}

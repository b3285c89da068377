/*
 * View model for when several log-ons fail. GetResultAsync takes the log-on results and returns a
 * result, with commands to retry, show server status, or change servers.
 */
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace Client.Application.LogOn.Private.UI;

public interface IMultipleLogOnFailedControlViewModel : IViewModelBase
{
    ICommand RetryCommand { get; }

    ICommand ShowServerStatusDialogCommand { get; }

    ICommand ChangeServersCommand { get; }
    string ConnectionDescription { get; }

    Task<MultipleLogOnFailedControlResult> GetResultAsync(IEnumerable<LogOnResult> logOnResults);
}

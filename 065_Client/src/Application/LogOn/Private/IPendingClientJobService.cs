/*
 * Warns the user about pending client jobs on the given servers and cancels those jobs. Both
 * warning overloads return a bool, and one also takes a progress view model.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;

namespace Client.Application.LogOn.Private
{
	internal interface IPendingClientJobService
	{
		bool ShowPendingClientJobWarning(IViewModelBase owner, IList<ServerId> serverIds);

		bool ShowPendingClientJobWarning(IViewModelBase owner, IProgressViewModel model, IList<ServerId> serverIds);

		Task CancelPendingClientJobsAsync(IList<ServerId> serverIds);
	}
}

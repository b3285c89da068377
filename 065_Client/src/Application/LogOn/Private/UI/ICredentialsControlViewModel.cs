/*
 * View model for entering log-on credentials: either the current user, or a name and password that
 * can be saved. GetResultAsync takes the chosen servers with an error message and tooltip and
 * returns a CredentialsControlResult asynchronously.
 */
using Telvonex.UI.Mvvm;

namespace Client.Application.LogOn.Private.UI
{
	public interface ICredentialsControlViewModel : IViewModelBase
	{
		bool IsCurrentUser { get; set; }

		string UserName { get; set; }

		string Password { get; set; }

		bool IsSavingCredentials { get; set; }

		RelayCommand LogOnCommand { get; }

		RelayCommand ChangeServerCommand { get; }

		string ErrorMessage { get; }

		string ErrorToolTip { get; }

		bool IsShowingErrorMessage { get; }

		bool IsShowingErrorToolTip { get; }

		Task<CredentialsControlResult> GetResultAsync(ChosenServers chosenServers, string errorMessage, string errorTooltip);
	}
}

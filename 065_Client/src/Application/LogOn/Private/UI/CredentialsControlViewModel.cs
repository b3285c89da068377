/*
 * Backs the credentials view. GetResultAsync loads the first chosen server's data into the form
 * and returns a task that stays pending until the user clicks log on or change server. Log on
 * validates the user name, copies the form's credentials into every chosen server and completes
 * the task with those servers. Change server completes the task with only the change flag set.
 * GetResultAsync must run first, because both commands complete the task source it creates.
 */
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;

namespace Client.Application.LogOn.Private.UI
{
	public class CredentialsControlViewModel : ViewModelBase, ICredentialsControlViewModel
	{
		private readonly IConnectionDescriptionService connectionDescriptionService;
		private readonly RelayCommand logOnCommand;
		private readonly RelayCommand changeServerCommand;

		private bool isCurrentUser;

		private TaskCompletionSource<CredentialsControlResult> taskCompletionSource;

		private ChosenServers chosenServers;
		private bool nameModified;

		public CredentialsControlViewModel(IConnectionDescriptionService connectionDescriptionService)
		{
			this.connectionDescriptionService = connectionDescriptionService;

			this.logOnCommand = new RelayCommand(() => this.LogOn());
			this.changeServerCommand = new RelayCommand(() => this.ChangeServer());

			// The user name is validated only for another user and only once it has been modified.
			// This keeps an untouched form from showing as invalid.
			RegisterValidators(
				() => UserName,
				() => !isCurrentUser && nameModified,
				new ServerCredentialsUserNameValidation());
		}

		public string Heading
		{
			get { return Get<string>(); }
			private set { Set(value); }
		}

		public string ErrorMessage
		{
			get { return Get<string>(); }
			private set
			{
				Set(value);
				// Notifies all properties because IsShowingErrorMessage and IsShowingErrorToolTip
				// are computed from these values.
				NotifyAllPropertiesChanged();
			}
		}

		public string ErrorToolTip
		{
			get { return Get<string>(); }
			private set
			{
				Set(value);
				NotifyAllPropertiesChanged();
			}
		}

		public bool IsShowingErrorMessage
		{
			get { return !string.IsNullOrEmpty(ErrorMessage); }
		}

		public bool IsShowingErrorToolTip
		{
			get { return this.IsShowingErrorMessage && !string.IsNullOrEmpty(this.ErrorToolTip); }
		}

		public bool IsCurrentUser
		{
			get { return this.isCurrentUser; }
			set
			{
				// Only true is acted on, so the mode changes through whichever of the two
				// properties is set true. IsNotCurrentUser also clears nameModified, which
				// postpones validation again.
				if (value)
				{
					this.isCurrentUser = true;
					NotifyAllPropertiesChanged();
				}
			}
		}

		public bool IsNotCurrentUser
		{
			get { return !this.isCurrentUser; }
			set
			{
				if (value)
				{
					this.isCurrentUser = false;
					this.nameModified = false;
					NotifyAllPropertiesChanged();
				}
			}
		}

		public string UserName
		{
			get { return Get<string>(); }
			set
			{
				Set(value);
				// Any non-empty value marks the name as modified and turns on its validation.
				// Clearing the name later does not reset the flag.
				if (!nameModified && !string.IsNullOrEmpty(value))
					nameModified = true;
			}
		}

		public string Password
		{
			get { return Get<string>(); }
			set { Set(value); }
		}

		public bool IsSavingCredentials
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		public RelayCommand LogOnCommand
		{
			get { return logOnCommand; }
		}

		public RelayCommand ChangeServerCommand
		{
			get { return changeServerCommand; }
		}

		public Task<CredentialsControlResult> GetResultAsync(ChosenServers chosenServers, string errorMessage, string errorTooltip)
		{
			Parameter.RequiresNotNull(chosenServers);
			if (!chosenServers.IsSingleServer())
			{
				// Several servers share one form, and none of them may already have credentials.
				Parameter.Requires(
					chosenServers.ServerData.All(s => !s.HasCredentials),
					"All servers must be missing credentials");
			}

			this.chosenServers = chosenServers;

			var serverData = chosenServers.IsSingleServer()
				? chosenServers.GetSingleServerData()
				: chosenServers.ServerData.First();
			UserName = serverData.UserNameAndDomain;
			// Loading the stored name through the setter can set nameModified, so it is cleared
			// afterwards to keep validation off.
			nameModified = false;
			Password = string.Empty;
			IsSavingCredentials = serverData.IsSavingCredentials;
			Heading = this.connectionDescriptionService.GetStepDescription(chosenServers);
			ErrorMessage = errorMessage;
			ErrorToolTip = errorTooltip;

			this.taskCompletionSource = new TaskCompletionSource<CredentialsControlResult>();
			return this.taskCompletionSource.Task;
		}

		protected override bool OnValidate()
		{
			// Submitting turns name validation on even if the user never typed.
			this.nameModified = true;
			NotifyAllPropertiesChanged();
			return base.OnValidate();
		}

		private void LogOn()
		{
			Log.Info("ControlEvent - Log on clicked");

			if (this.Validate())
			{
				foreach (var serverData in this.chosenServers.ServerData)
				{
					serverData.UserNameAndDomain = this.UserName;
					serverData.Password = this.Password;
					serverData.IsUsingCurrentUser = this.isCurrentUser;
					serverData.IsSavingCredentials = this.IsSavingCredentials;
				}

				var result = new CredentialsControlResult(false, this.chosenServers);
				// TrySetResult ignores further clicks once the task is complete.
				this.taskCompletionSource.TrySetResult(result);
			}
		}

		private void ChangeServer()
		{
			Log.Info("ControlEvent - Change server clicked");

			var result = new CredentialsControlResult(true, null);
			this.taskCompletionSource.TrySetResult(result);
		}
	}
}

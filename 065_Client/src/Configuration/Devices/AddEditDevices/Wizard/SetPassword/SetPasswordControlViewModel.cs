namespace Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword
{
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;

	using Client.Common.UI;
	using Client.Common.UI.ValidationRules;
	using Client.Common.UI.Wizard;
	using Client.Properties;

	using Telvonex.Core.Threading;
	using Telvonex.UI.Mvvm;

	/// <summary>
	/// Wizard page where the user chooses whether unprotected devices get a password; it is skipped
	/// when every device to add already has one.
	/// </summary>
	public class SetPasswordControlViewModel : WizardPageViewModelBase<WizardState>, ISetPasswordControlViewModel
	{
		private readonly IViewService viewService;

		private bool newPasswordModified;

		private bool confirmedNewPasswordModified;

		public SetPasswordControlViewModel(IViewService viewService)
		{
			this.viewService = viewService;

			// Both validators only fire after the field has been touched, so an untouched form
			// shows no errors while the checkbox is set.
			RegisterValidators(() => NewPassword, () => IsSetPassword && this.newPasswordModified, new NotEmptyValidator(Resources.ValidationRuleMessage_EnterPassword));
			RegisterValidators(() => ConfirmedNewPassword,  () => IsSetPassword && this.confirmedNewPasswordModified, new PasswordConfirmationValidator(() => NewPassword));

			// The checkbox is in a disabled state until the list of devices is loaded. This causes the checkbox to be shown
			// in its default state, that is unchecked. By forcing an initial value, this problem is overcome. This value
			// is later updated to the correct value based on what devices are loaded and which if them has a password or not.
			this.IsSetPassword = true;
		}

		public override string Title => Resources.SetPasswordControlViewModel_Title;

		public ObservableCollection<SetPasswordViewModel> Devices
		{
			get { return Property<ObservableCollection<SetPasswordViewModel>>(() => this.Devices); }
			private set { Property<ObservableCollection<SetPasswordViewModel>>(() => this.Devices, value); }
		}

		public string NewPassword
		{
			get { return Property<string>(() => NewPassword); }
			set
			{
				Property<string>(() => NewPassword, value);

				// Typing into either password box turns the set-password choice back on, so
				// entered text is never silently dropped.
				if (!this.IsSetPassword && !string.IsNullOrEmpty(value))
				{
					this.IsSetPassword = true;
				}

				this.newPasswordModified = true;
			}
		}

		public string ConfirmedNewPassword
		{
			get { return Property<string>(() => ConfirmedNewPassword); }
			set
			{
				Property<string>(() => ConfirmedNewPassword, value);

				if (!this.IsSetPassword && !string.IsNullOrEmpty(value))
				{
					this.IsSetPassword = true;
				}

				this.confirmedNewPasswordModified = true;
			}
		}

		public bool IsSetPassword
		{
			get { return Property<bool>(() => IsSetPassword); }
			set
			{
				// Dependent properties are re-raised only when the value really changed, so the
				// password validators are re-evaluated against the new IsSetPassword.
				if (Property<bool>(() => IsSetPassword, value))
				{
					OnPropertiesChanged(() => IsNotSetPassword);
					OnPropertiesChanged(() => ConfirmedNewPassword);
					OnPropertiesChanged(() => NewPassword);
				}
			}
		}

		public bool IsNotSetPassword
		{
			get { return !IsSetPassword; }
			set { IsSetPassword = !value; }
		}

		public override bool CanNavigateToNext
		{
			// With set-password chosen, Next stays disabled until both boxes have been edited at
			// least once; their contents are checked later by Validate.
			get { return !IsSetPassword || (this.newPasswordModified && this.confirmedNewPasswordModified); }
		}

		public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
		{
			// To avoid the situation when password entered correctly but
			// CanNavigateToNext is not calculated because properties are not
			// validated until retrieving a Validator (business rule:
			// validation rule which gets info from other property) properties
			// are force to be modified.
			this.newPasswordModified = true;
			this.confirmedNewPasswordModified = true;

			if (!Validate())
			{
				return Task.FromResult(false);
			}

			// The shortest limit among all devices decides, e.g. limits 32 and 64 with a
			// 40-character password trigger the warning. Min throws on an empty DevicesToAdd, but
			// the page is skipped when no device needs a password.
			var minAllowedLength = wizardState.DevicesToAdd.Min(device => device.MaxPasswordLength);
			if (this.NewPassword != null && this.NewPassword.Length > minAllowedLength)
			{
				MessageBoxResult result = this.viewService.ShowMessageBox(
					this,
					Resources.DevicePassword_MaxPasswordLengthWarning,
					Resources.DevicePassword_MaxPasswordLengthWarning_Title,
					MessageBoxButton.YesNo,
					MessageBoxImage.Warning);
				// Answering No keeps the user on this page; Yes continues with the longer
				// password.
				return Task.FromResult(result == MessageBoxResult.Yes);
			}

			return Task.FromResult(true);
		}

		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
		{
			// Only devices without a password are listed; this list is rebuilt on every visit, in
			// both directions.
			var setPasswordDevices = wizardState.DevicesToAdd
				.Where(device => device.IsPasswordProtected == false)
				.Select(device => new SetPasswordViewModel(device));
			this.Devices = new ObservableCollection<SetPasswordViewModel>(setPasswordDevices);
			IsSkipped = !this.Devices.Any();

			if (direction == WizardDirection.Forward)
			{
				// The wizard state is a kind of application-global state and only one instance
				// of the wizard is used in the PGS. Therefore we need to reset modification states
				// and the entered passwords.
				// Another option is to bind to some kind commands like "OnWizardPreview" but since
				// we have no such support, just resetting the values here is the simplest.
				NewPassword = string.Empty;
				ConfirmedNewPassword = string.Empty;
				this.newPasswordModified = false;
				this.confirmedNewPasswordModified = false;
			}

			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
		{
			// Null tells later steps not to set a password, even if text was typed before the box
			// was unchecked.
			wizardState.NewPassword = IsSetPassword ? NewPassword : null;
		}
	}
}

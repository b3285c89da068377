using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.Dialogs.Credentials.PasswordPolicy;
using Client.Common.UI.ValidationRules;
using Client.Management.DevicePassword.Internal.Validators;
using Client.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword.Internal
{
	/// <summary>
	/// ViewModel for AddUserDialog.
	/// </summary>
	/// <seealso cref="Telvonex.UI.Mvvm.DialogViewModelBase" />
	public class AddUserDialogViewModel : DialogViewModelBase
	{
		private readonly IViewService viewService;
		private readonly IEnumerable<string> existingUserNames;
		private readonly int maxPasswordLength;
		/// <summary>
		/// Last PTZ choice made while the role was not Administrator. It is restored when
		/// Administrator is deselected.
		/// </summary>
		private bool savedIsControllingPtz;

		/// <summary>
		/// Initializes a new instance of the <see cref="AddUserDialogViewModel"/> class.
		/// </summary>
		/// <param name="existingUserNames">User names of all existing users on devices.</param>
		/// <param name="prohibitedUserNames">Usernames where inserting a new username with the same name (but in another case) which is prohibited.</param>
		/// <param name="maxPasswordLength">The maximum password length.</param>
		/// <param name="passwordPolicies">All policies that need to be fulfilled (applies simultaneously if multiple).</param>
		/// <param name="isPtzAvailable">Indicates if PTZ is available.</param>
		public AddUserDialogViewModel(IEnumerable<string> existingUserNames,
			IEnumerable<string> prohibitedUserNames,
			int maxPasswordLength,
			PasswordPolicies passwordPolicies,
			bool isPtzAvailable,
			bool isOnvifDevice)
			: this(ServiceLocator.Get<IViewService>(), existingUserNames, prohibitedUserNames, maxPasswordLength, passwordPolicies, isPtzAvailable, isOnvifDevice)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="AddUserDialogViewModel"/> class.
		/// </summary>
		/// <param name="viewService">An instance of ViewService.</param>
		/// <param name="existingUserNames">User names of all existing users on devices.</param>
		/// <param name="prohibitedUserNames">Usernames where inserting a new username with the same name (but in another case) which is prohibited.</param>
		/// <param name="maxPasswordLength">The maximum password length.</param>
		/// <param name="passwordPolicies">All policies that need to be fulfilled (applies simultaneously if multiple).</param>
		/// <param name="isPtzAvailable">Indicates if PTZ is available.</param>
		/// <param name="isOnvifDevice">Indicates if device was discovered as onvif device.</param>
		public AddUserDialogViewModel(IViewService viewService,
			IEnumerable<string> existingUserNames,
			IEnumerable<string> prohibitedUserNames,
			int maxPasswordLength,
			PasswordPolicies passwordPolicies,
			bool isPtzAvailable,
			bool isOnvifDevice = false)
		{
			Parameter.RequiresNotNull(viewService, nameof(viewService));
			Parameter.RequiresNotNull(existingUserNames, nameof(existingUserNames));
			Parameter.RequiresNotNull(prohibitedUserNames, nameof(prohibitedUserNames));
			// The limit must be at least 1. OnOk compares Password.Length against it.
			Parameter.Requires(maxPasswordLength > 0);

			this.viewService = viewService;
			this.existingUserNames = existingUserNames;
			this.maxPasswordLength = maxPasswordLength;
			PasswordPolicies = passwordPolicies;

			Title = Resources.AddUserDialogViewModel_Title;

			// ONVIF devices get PTZ hidden, off and locked, and a different role list. The
			// VideoInformation roles exist only here, and Viewer only in the other branch.
			if (isOnvifDevice)
			{
				IsPtzAvailable = false;
				IsControllingPtz = false;
				IsControllingPtzEnabled = false;

				Roles = new ObservableCollection<RoleViewModel>
				{
					new RoleViewModel(UserRole.Administrator),
					new RoleViewModel(UserRole.Operator),
					new RoleViewModel(UserRole.User),
					new RoleViewModel(UserRole.VideoInformationViewer),
					new RoleViewModel(UserRole.VideoInformationCreator)
				};
			}
			else
			{
				IsPtzAvailable = isPtzAvailable;
				// SelectedRole is still null, so this also sets savedIsControllingPtz to true. A
				// non-administrator role therefore starts checked.
				IsControllingPtz = true;
				IsControllingPtzEnabled = true;

				Roles = new ObservableCollection<RoleViewModel>
				{
					new RoleViewModel(UserRole.Administrator),
					new RoleViewModel(UserRole.Operator),
					new RoleViewModel(UserRole.Viewer)
				};
			}

			ConfigureValidators(prohibitedUserNames);
		}

		/// <summary>
		/// Gets and sets the Title.
		/// </summary>
		public string Title
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Gets and sets the Name.
		/// </summary>
		public string Name
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Gets and sets the Password.
		/// </summary>
		public string Password
		{
			get => Get<string>();
			set
			{
				Set(value);
				// Other rules read Password too: the confirmation match and policy compliance.
				// Raising change for all properties makes their errors refresh as the password is
				// typed.
				NotifyAllPropertiesChanged();
			}
		}

		/// <summary>
		/// Gets and sets the ConfirmPassword.
		/// </summary>
		public string ConfirmPassword
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Gets and sets the SelectedRole.
		/// </summary>
		public RoleViewModel SelectedRole
		{
			get => Get<RoleViewModel>();
			set
			{
				Set(value);

				// Administrators always get PTZ control and cannot clear it. A null role is
				// treated like a non-administrator.
				if (value?.Role == UserRole.Administrator)
				{
					IsControllingPtz = true;
					IsControllingPtzEnabled = false;
				}
				else
				{
					// Brings back the choice made before Administrator was picked.
					IsControllingPtz = savedIsControllingPtz;
					IsControllingPtzEnabled = true;
				}
			}
		}

		/// <summary>
		/// Gets and sets the <see cref="PasswordPolicies"/> with which the chosen password will be compliant.
		/// </summary>
		public PasswordPolicies PasswordPolicies
		{
			get => Get<PasswordPolicies>();
			set => Set(value);
		}

		/// <summary>
		/// Gets a value indicating whether or not to show the policy compliance indicator.
		/// </summary>
		public bool ShowPolicyIndicator => PasswordPolicies != PasswordPolicies.None;

		/// <summary>
		/// Gets and sets whether the PTZ control option can be changed.
		/// </summary>
		public bool IsControllingPtzEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		/// <summary>
		/// Gets and sets whether PTZ should be avalible or not.
		/// </summary>
		public bool IsPtzAvailable
		{
			get => Get<bool>();
			set => Set(value);
		}

		/// <summary>
		/// Gets and sets whether the user should be able to control pan/tilt/zoom.
		/// </summary>
		public bool IsControllingPtz
		{
			get => Get<bool>();
			set
			{
				Set(value);
				// The forced true under Administrator is not saved. Leaving Administrator then
				// restores the earlier value rather than true.
				if (SelectedRole == null || SelectedRole.Role != UserRole.Administrator)
				{
					savedIsControllingPtz = value;
				}
			}
		}

		/// <summary>
		/// Gets the roles.
		/// </summary>
		public ObservableCollection<RoleViewModel> Roles { get; private set; }

		/// <inheritdoc/>
		protected override bool OnValidate()
		{
			// Do not continue if there are no name
			if (string.IsNullOrWhiteSpace(Name))
			{
				return false;
			}

			// Only this name check also shows a message box. Other name errors just block
			// validation.
			if (this[nameof(Name)] == Resources.ProhibitedUserNameValidator_Error)
			{
				// Show a message box
				viewService.ShowMessageBoxWithTelemetry(this, Resources.ProhibitedUserNameValidator_ExtendedError, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UserAlreadyExists);

				return false;
			}
			return true;
		}

		/// <inheritdoc/>
		protected override bool OnOk()
		{
			// User found
			if (existingUserNames.Any(userName => string.Compare(Name, userName, true, System.Globalization.CultureInfo.CurrentCulture) == 0))
			{
				// Show a message box
				var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.AddUserDialogViewModel_ExistingNameWarning, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UserExistsOnSomeDevices);

				if (result != MessageBoxResult.Yes)
				{
					return false;
				}
			}

			// Too long, so no like
			if (Password.Length > maxPasswordLength)
			{
				// Show a message box
				viewService.ShowMessageBoxWithTelemetry(
					this,
					Resources.DevicePassword_PasswordTooLong,
					Resources.DevicePassword_PasswordTooLong_Title,
					MessageBoxButton.OK,
					MessageBoxImage.Warning,
					UserInteractionTelemetryResources.PasswordTooLong);

				return false;
			}

			return true;
		}

		private void ConfigureValidators(IEnumerable<string> prohibitedUserNames)
		{
			RegisterValidators(() => Name,
				new UserNameValidator(),

				// This validator must run last as it depends on the HasErrors property of the ViewModel
				// and HasErrors is only valid when all other validation has completed
				new ProhibitedUserNameValidator(prohibitedUserNames));

			RegisterValidators(() => Password, new DevicePasswordValidationRule() { ErrorMessage = Resources.ValidationRuleMessage_EnterDevicePassword });
			// Runs only while ShowPolicyIndicator is true, so not when no policy applies. HasFlag
			// needs every required flag: required A|B with compliance A fails.
			RegisterValidators(() => Password, () => ShowPolicyIndicator, new TrueOnBoolFuncValidationRule(Resources.NonCompliant) { BoolFunc = () => PasswordPolicyEvaluator.DetermineCompliance(Password).HasFlag(PasswordPolicies) });
			// Password is read through a delegate, so the confirmation compares against its
			// current value.
			RegisterValidators(() => ConfirmPassword, new PasswordConfirmationValidator(() => Password));
			RegisterValidators(() => SelectedRole, new NotNullValidator(Resources.AddUserDialogViewModel_NoRoleSelected));
		}
	}
}

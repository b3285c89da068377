/*
 * Backs the dialog for adding or editing one SMTP server. The constructor copies the given
 * SmtpServerModel into editable properties and registers validators. OnOk writes the edited values
 * back into that same model instance, so the caller's object changes only when the dialog is
 * confirmed. Port is edited as text. The stored password is never loaded into the dialog.
 */
using System.Globalization;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Application.Smtp
{
	public class SmtpServerDialogViewModel : DialogViewModelBase
	{
		public SmtpServerDialogViewModel(bool isAdding, SmtpServerModel smtpServerModel)
		{
			Title = isAdding ? Resources.SmtpServerDialog_Add_Title : Resources.SmtpServerDialog_Edit_Title;

			Server = smtpServerModel;

			Address = Server.Address;
			// Invariant culture keeps the text free of group separators, so int.TryParse in OnOk
			// reads it back as the same number.
			Port = Server.Port.ToString(CultureInfo.InvariantCulture);
			IsUsingTls = Server.IsUsingTls;
			IsUsingAuthentication = Server.IsUsingAuthentication;
			UserName = Server.UserName;

			PasswordViewModel = new SecurePasswordBoxViewModel(true);
			// When editing, a placeholder stands for the existing password. While it stays shown,
			// OnOk leaves Server.Password and HasPasswordChanged untouched.
			PasswordViewModel.IsShowingDummyPassword = !isAdding;

			SenderEmail = Server.SenderEmail;
			SenderName = Server.SenderName;

			RegisterValidators(() => Address, new HostNameValidation(Resources.ValidationRuleMessage_EnterIPAddressOrHostName));
			RegisterValidators(() => Port, new Client.Configuration.Cameras.CameraConfiguration.Validators.PortValidator());
			// The extra IsUsingAuthentication expression ties the user-name rule to the
			// authentication switch.
			RegisterValidators(() => UserName, () => IsUsingAuthentication, new NotEmptyOrNullStringValidationRule { ErrorMessage = Resources.ValidationRuleMessage_EnterUserName });
			RegisterValidators(() => SenderEmail, new EmailValidationRule());
			RegisterValidators(() => SenderName, new NotEmptyOrNullStringValidationRule { ErrorMessage = Resources.ValidationRuleMessage_EnterSenderName });
		}

		public string Title { get; }
		public SmtpServerModel Server { get; }

		public string Address { get => Get<string>(); set => Set(value); }
		public string Port { get => Get<string>(); set => Set(value); }
		public bool IsUsingTls { get => Get<bool>(); set => Set(value); }
		public bool IsUsingAuthentication { get => Get<bool>(); set => Set(value); }
		public string UserName { get => Get<string>(); set => Set(value); }
		public ISecurePasswordBoxViewModel PasswordViewModel { get; }
		public string SenderEmail { get => Get<string>(); set => Set(value); }
		public string SenderName { get => Get<string>(); set => Set(value); }

		protected override bool OnValidate()
		{
			// Must do a manual notification in order to validate all fields
			NotifyAllPropertiesChanged();

			return base.OnValidate();
		}

		protected override bool OnOk()
		{
			Server.Address = Address;
			// Text that does not parse as an int, for example "abc" or an empty string, is stored
			// as port 0.
			Server.Port = int.TryParse(Port, out int port) ? port : 0;
			Server.IsUsingTls = IsUsingTls;
			Server.IsUsingAuthentication = IsUsingAuthentication;
			Server.UserName = UserName;

			Server.SenderEmail = SenderEmail;
			Server.SenderName = SenderName;

			// Only a password the user actually typed replaces the stored one and is flagged as
			// changed for the DTO mapper.
			if (PasswordViewModel.IsShowingDummyPassword == false)
			{
				Server.Password = PasswordViewModel.Password;
				Server.HasPasswordChanged = true;
			}

			return true;
		}
	}
}

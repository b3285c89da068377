/*
 * Backs the server-credentials dialog. The constructor copies the user name and the saving and
 * current-user flags from the given ServerData into editable properties. Only OnOk writes them
 * back, together with the password, so ServerData keeps its values unless OnOk runs. The user name
 * is validated only while supplied credentials are chosen.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;

namespace Client.Application.LogOn.Private.NewConnection
{
	public class ServerCredentialsDialogViewModel : DialogViewModelBase
	{
		public ServerCredentialsDialogViewModel(ServerData serverData, string errorMessage, string errorMessageToolTip)
		{
			ServerData = serverData;
			ErrorMessage = errorMessage;
			ErrorMessageToolTip = errorMessageToolTip;
			// The password is not copied, so the field starts unset.
			UserNameAndDomain = serverData.UserNameAndDomain;
			IsSavingCredentials = serverData.IsSavingCredentials;
			IsUsingCurrentUser = serverData.IsUsingCurrentUser;

			RegisterValidators(
				() => UserNameAndDomain,
				() => !IsUsingCurrentUser,
				new ServerCredentialsUserNameValidation());
		}

		public ServerData ServerData { get; }

		public string WindowTitle
		{
			get
			{
				string serverString;
				if (!string.IsNullOrEmpty(ServerData.Name))
				{
					serverString = ServerData.Name;
				}
				else
				{
					// Without a name, the title shows the this-computer text for the local server
					// and the address and port otherwise.
					serverString = ServerData.IsUsingLocalServer
						? Resources.LogOn_ThisComputer
						: ServerData.AddressAndPort;
				}
				return Resources.ServerCredentials_Heading.FormatUI(serverString);
			}
		}

		public string UserNameAndDomain
		{
			get => Get<string>();
			set => Set(value);
		}

		public string Password
		{
			get => Get<string>();
			set => Set(value);
		}

		public bool IsUsingCurrentUser
		{
			get => Get<bool>();
			set
			{
				Set(value);
				// IsUsingSuppliedCredentials is derived from this flag, so its change is raised
				// here.
				OnPropertiesChanged(() => IsUsingSuppliedCredentials);
			}
		}

		public bool IsUsingSuppliedCredentials => !IsUsingCurrentUser;

		public bool IsSavingCredentials
		{
			get => Get<bool>();
			set => Set(value);
		}

		public string ErrorMessage { get; }

		public Visibility ShowErrorMessage => string.IsNullOrEmpty(ErrorMessage) ? Visibility.Hidden : Visibility.Visible;

		public string ErrorMessageToolTip { get; }

		/// <summary>
		/// The tooltip shows only when both the message and the tooltip text are non-empty.
		/// </summary>
		public Visibility ShowErrorMessageToolTip => string.IsNullOrEmpty(ErrorMessage) || string.IsNullOrEmpty(ErrorMessageToolTip) ? Visibility.Hidden : Visibility.Visible;

		protected override bool OnOk()
		{
			ServerData.IsUsingCurrentUser = IsUsingCurrentUser;
			ServerData.UserNameAndDomain = UserNameAndDomain;
			ServerData.Password = Password;
			ServerData.IsSavingCredentials = IsSavingCredentials;
			// All four writes happen before base.OnOk, and its result is returned unchanged.
			return base.OnOk();
		}
	}
}

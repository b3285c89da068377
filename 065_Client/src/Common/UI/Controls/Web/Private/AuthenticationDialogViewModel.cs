/*
 * Holds the credentials entered in an authentication dialog and builds its prompt text from the
 * host and realm, or from the tab name when the request came from a web proxy.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;

namespace Client.Common.UI.Controls.Web.Private
{
	public class AuthenticationDialogViewModel : DialogViewModelBase
	{
		public string UserName
		{
			get => Get<string>();
			set => Set(value);
		}

		public string Password
		{
			get => Get<string>();
			set => Set(value);
		}

		public string Host
		{
			get => Get<string>();
			set
			{
				Set(value);
				// Message is computed, so every setter that feeds it also raises its change,
				// letting bindings re-read the text.
				OnPropertyChanged(new PropertyChangedEventArgs("Message"));
			}
		}

		public string Realm
		{
			get => Get<string>();
			set
			{
				Set(value);
				OnPropertyChanged(new PropertyChangedEventArgs("Message"));
			}
		}

		public bool FromWebProxy
		{
			get => Get<bool>();
			set
			{
				Set(value);
				OnPropertyChanged(new PropertyChangedEventArgs("Message"));
			}
		}

		public string TabName
		{
			get => Get<string>();
			set
			{
				Set(value);
				OnPropertyChanged(new PropertyChangedEventArgs("Message"));
			}
		}

		public string Message => FromWebProxy ?
			ResourcesExtension.FormatUI(Client.Properties.Resources.AuthenticationDialogViewModel_WebProxyMessage, new object[] { TabName }) :
			ResourcesExtension.FormatUI(Client.Properties.Resources.AuthenticationDialogViewModel_Message, new object[] { Host, Realm });

		protected override bool OnOkCanExecute(object? parameter)
		{
			// Either field alone enables OK, e.g. a user name with an empty password.
			return !string.IsNullOrEmpty(UserName) || !string.IsNullOrEmpty(Password);
		}
	}
}

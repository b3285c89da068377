/*
 * Validated credentials prompt for one discovered device. The constructor registers the field
 * validators and seeds the password. On OK it hands itself and the device to an injected
 * verification callback, which reads the entered values back through this instance. The callback's
 * result is passed back to the dialog base.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Discovery.Private
{
	internal class EnterCredentialsDialogViewModel : DialogViewModelBase, IEnterCredentialsDialogViewModel
	{
		private readonly IDiscoveredDeviceViewModel selectedDevice;
		private readonly Func<IDiscoveredDeviceViewModel, IEnterCredentialsDialogViewModel, Task<bool>> verifyCredentials;

		public EnterCredentialsDialogViewModel(IDiscoveredDeviceViewModel selectedDevice, Func<IDiscoveredDeviceViewModel, IEnterCredentialsDialogViewModel, Task<bool>> verifyCredentials)
		{
			Parameter.RequiresNotNull(selectedDevice);
			Parameter.RequiresNotNull(verifyCredentials);

			// The user name must not be empty, while the password only has to be non-null.
			RegisterValidators(() => UserName, 
				new NotEmptyValidator(Resources.ValidationRuleMessage_EnterUserName));

			RegisterValidators(() => Password,
				new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));

			// Seeding an empty string means the NotNullValidator on Password is satisfied until a
			// caller assigns null, so an empty password is accepted.
			Password = string.Empty;

			this.selectedDevice = selectedDevice;
			this.verifyCredentials = verifyCredentials;

			// This must follow the assignment of selectedDevice, since
			// HasUnencryptedAuthentication reads it. The flag starts true unless the device uses
			// unencrypted authentication.
			IsUpdatingAllDevices = !HasUnencryptedAuthentication;
		}

		public string Title => Resources.CredentialsDialog_Title;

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

		public bool IsUpdatingAllDevices
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool HasUnencryptedAuthentication => selectedDevice.HasUnencryptedAuthentication;

		/// <summary>
		/// The callback receives this view model so it can read UserName, Password and
		/// IsUpdatingAllDevices; its bool is returned unchanged.
		/// </summary>
		protected override async Task<bool> OnOkAsync()
		{
			return await verifyCredentials(selectedDevice, this);
		}
	}
}

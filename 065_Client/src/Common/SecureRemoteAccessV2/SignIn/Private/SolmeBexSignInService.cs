/*
 * Keeps the signed-in SRA v2 account in memory and persists it in the client's user settings,
 * serialized to JSON and encrypted with ProtectString. The constructor loads any cached account,
 * so IsSignedIn and the organization properties reflect an earlier session from startup.
 * TryCacheSignIn validates the identifier and organization, saves the settings first and replaces
 * the in-memory account only if that save succeeds. TryForgetSignIn clears the in-memory account,
 * the connect service's access token and the cached setting. The dialog methods show the sign-in
 * and sign-out views with freshly created view models.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Security.Cryptography;
using CA.Core.Text;
using Client.Common.SecureRemoteAccessV2.Private;
using Client.Properties;
using Newtonsoft.Json;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using static Client.Common.SecureRemoteAccessV2.Private.EncryptedStringHelper;

namespace Client.Common.SecureRemoteAccessV2.SignIn.Private
{
	// Client.Properties.Settings; the bare name would be the Client.Common.Settings namespace here.
	using Settings = Client.Properties.Settings;

	[SingleInstance]
	internal class SolmeBexSignInService : ISolmeBexSignInService, IMyTelvonexSignInService
	{
		private readonly IViewService viewService;
		private readonly ITelvonexConnectService norraRiaService;
		private readonly Func<MyTelvonexSignInViewModel> solmeBexSignInViewModelProvider;
		private readonly Func<MyTelvonexSignOutViewModel> solmeBexSignOutViewModelProvider;
		/// <summary>
		/// The current account, or null when signed out; TryCacheSignIn replaces it only after a
		/// successful save.
		/// </summary>
		private SecureRemoteAccessV2Account secureRemoteAccessV2Account;

		public SolmeBexSignInService(
			IViewService viewService, 
			ITelvonexConnectService norraRiaService, 
			Func<MyTelvonexSignInViewModel> solmeBexSignInViewModelProvider,
			Func<MyTelvonexSignOutViewModel> solmeBexSignOutViewModelProvider)
		{
			this.viewService = viewService;
			this.norraRiaService = norraRiaService;
			this.solmeBexSignInViewModelProvider = solmeBexSignInViewModelProvider;
			this.solmeBexSignOutViewModelProvider = solmeBexSignOutViewModelProvider;
			secureRemoteAccessV2Account = ReadCachedAccount();
		}

		/// <summary>
		/// The MyTelvonex session of this sign-in ended by itself (nothing here ends it yet).
		/// </summary>
		public event EventHandler AutomaticallySignedOutOfMyTelvonex;

		/// <summary>
		/// Returns the string ID as an OrganizationId through that type's implicit conversion from
		/// string, for callers of the IMyTelvonexSignInService interface.
		/// </summary>
		OrganizationId IMyTelvonexSignInService.SelectedOrganizationId => SelectedOrganizationId;

		public bool IsSignedIn
		{
			get
			{
				// Counts as signed in only while the SID, organization name and organization ID
				// are all present.
				return secureRemoteAccessV2Account != null && secureRemoteAccessV2Account.Valid();
			}
		}

		public EncryptedString SecurityIdentifier
		{
			get
			{
				// Null when no account is held; the same applies to the two organization
				// properties below.
				return secureRemoteAccessV2Account?.SolmeBexSid;
			}
		}

		public string SelectedOrganizationName
		{
			get
			{
				return secureRemoteAccessV2Account?.OrganizationName;
			}
		}

		public string SelectedOrganizationId
		{
			get
			{
				return secureRemoteAccessV2Account?.OrganizationId;
			}
		}

		public bool PromptSignInDialog(IViewModelBase owner)
		{
			// Only an explicit true dialog result counts as signed in; false or null both return
			// false.
			return viewService.ShowDialog<SolmeBexSignInView>(owner, solmeBexSignInViewModelProvider()) == true;
		}

		public bool PromptSignOutDialog(IViewModelBase owner)
		{
			return viewService.ShowDialog<MyTelvonexSignOutView>(owner, solmeBexSignOutViewModelProvider()) == true;
		}

		public bool TryCacheSignIn(EncryptedString identifier, Organization selectedOrganization)
		{
			Log.Info("New sign-in, caching account...");

			if (HoldsNull(identifier))
			{
				Log.Warn("Tried to set invalid identifier");
				return false;
			}

			// CreatedAt must be present even though it is not stored in the account.
			if (selectedOrganization == null ||
			    string.IsNullOrEmpty(selectedOrganization.Name) ||
			    string.IsNullOrEmpty(selectedOrganization.Arn) ||
			    string.IsNullOrEmpty(selectedOrganization.CreatedAt))
			{
				Log.Warn("Tried to set invalid organization data");
				return false;
			}

			var account = new SecureRemoteAccessV2Account
			{
				SolmeBexSid = identifier,
				OrganizationName = selectedOrganization.Name,
				OrganizationId = selectedOrganization.Arn.StartsWith("arn:organization:", StringComparison.Ordinal)
					? selectedOrganization.Arn.Substring("arn:organization:".Length)
					: selectedOrganization.Arn
			};

			// Because the save comes first, a failed save leaves the previous account signed in.
			if (!CacheAccount(account))
			{
				return false;
			}

			secureRemoteAccessV2Account = account;
			return true;
		}

		public bool TryForgetSignIn()
		{
			Log.Info("Sign-out, Forgetting account...");
			// Memory is cleared even if the settings save below fails, so the return value only
			// reports whether the cached copy was erased.
			secureRemoteAccessV2Account = null;
			norraRiaService.ForgetAccessToken();
			return CacheAccount(null);
		}

		private static SecureRemoteAccessV2Account ReadCachedAccount()
		{
			if (Settings.Default == null)
			{
				Log.Warn("Failed to access client settings");
				return null;
			}

			if (string.IsNullOrEmpty(Settings.Default.SecureRemoteAccessV2Account))
			{
				Log.Debug("Found no cached SRA v2 account");
				return null;
			}

			try
			{
				// Decryption or JSON errors fall into the catch below and are treated as no cached
				// account.
				var cachedAccount = JsonConvert.DeserializeObject<SecureRemoteAccessV2Account>(ProtectString.Decrypt(Settings.Default.SecureRemoteAccessV2Account));

				if (cachedAccount == null || !cachedAccount.Valid())
				{
					Log.Warn("Cached SRA v2 account was invalid (one or more values null or empty)");
					return null;
				}

				return cachedAccount;
			}
			catch (Exception e)
			{
				Log.Warn($"Failed to read cached SRA v2 account: {e}");
				return null;
			}
		}

		private static bool CacheAccount(SecureRemoteAccessV2Account account)
		{
			if (Settings.Default == null)
			{
				Log.Warn("Failed to access client settings");
				return false;
			}

			if (account == null)
			{
				Log.Debug("Erasing cached account");
				// An empty string is what ReadCachedAccount treats as no cached account.
				Settings.Default.SecureRemoteAccessV2Account = string.Empty;
				Settings.Default.Save();
				return true;
			}

			if (!account.Valid())
			{
				Log.Warn("Invalid account information (one or more values null or empty), aborting cache");
				return false;
			}

			try
			{
				// Mirrors ReadCachedAccount: serialize, then encrypt.
				var encryptedAccount = ProtectString.Encrypt(JsonConvert.SerializeObject(account));
				Settings.Default.SecureRemoteAccessV2Account = encryptedAccount;
				Settings.Default.Save();
				return true;
			}
			catch (Exception e)
			{
				Log.Warn($"Failed to cache SRA v2 account: {e}");
				return false;
			}
		}
	}
}

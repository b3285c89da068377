/*
 * Runs a two-step OAuth sign-in against the account service and saves the result as the account
 * settings. TryGetTemporaryCredentialsAsync gets temporary credentials and builds the address of
 * the authorize page for a browser. TryStoreTokenCredentialsAsync then trades the verifier from
 * that page, together with the saved temporary credentials, for token credentials. It looks up the
 * user's e-mail and writes everything into the stored account. The temporaryCredentials field
 * links the two calls, so the first must succeed before the second. Each public method logs
 * non-fatal failures and reports them as a null address or false.
 */
namespace Client.Application.LogOn.Private.WebSignIn
{
	using System;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.Core.Logging;
	using Telvonex.Web;
	using Telvonex.Web.Account;
	using Telvonex.Web.OAuth;
	using CA.Core.ApplicationSettings;
	using CA.Core.Localization;
	using CA.Core.Web;
	using Client.Configuration.Application.MyTelvonex;
	using Client.Configuration.Application.Settings;

	internal class SignInOAuthService : ISignInOAuthService
	{
		private const string FallbackLocale = "en-us";
		/// <summary>
		/// Sent as the callback address when temporary credentials are requested.
		/// </summary>
		private static readonly Uri CallbackUrl = new Uri("https://www.vendor.example/");

		/// <summary>
		/// Placeholders in order: authorize endpoint, language code, temporary token, product
		/// version and operating system version.
		/// </summary>
		private const string AddressFormat = "{0}?client=acs&lang={1}&oauth_token={2}&current={3}&os={4}";

		private readonly IOAuthService oAuthService;
		private readonly ITelvonexOAuthEndpointsService telvonexOAuthEndpointsService;
		private readonly IPreferredLanguageService languageService;
		private readonly IProductInformation productInformation;
		private readonly IMyTelvonexSettingsService myTelvonexSettingsService;
		private readonly IUserClient userClient;

		/// <summary>
		/// Set by TryGetTemporaryCredentialsAsync and read by the address builder and the token
		/// exchange; it stays null until a first request succeeds and is overwritten by each later
		/// one.
		/// </summary>
		private TemporaryCredentials temporaryCredentials;

		public SignInOAuthService(IOAuthService oAuthService, ITelvonexOAuthEndpointsService telvonexOAuthEndpointsService, IPreferredLanguageService languageService,
			IProductInformation productInformation, IMyTelvonexSettingsService myTelvonexSettingsService, IUserClient userClient)
		{
			this.oAuthService = oAuthService;
			this.telvonexOAuthEndpointsService = telvonexOAuthEndpointsService;
			this.languageService = languageService;
			this.productInformation = productInformation;
			this.myTelvonexSettingsService = myTelvonexSettingsService;
			this.userClient = userClient;
		}

		/// <summary>
		/// Returns the authorize page address, or null if the endpoint lookup, the credential
		/// request or the address building fails with a non-fatal exception; fatal ones propagate.
		/// </summary>
		public async Task<Uri> TryGetTemporaryCredentialsAsync()
		{
			try
			{
				Log.Info("Acquiring temporary credentials");

				// The endpoint is awaited first, and then the credentials are requested with the
				// fixed client credentials and the callback address.
				this.temporaryCredentials = await this.oAuthService.AcquireTemporaryCredentialsAsync(await this.telvonexOAuthEndpointsService.GetTemporaryCredentialsEndpointAsync(CancellationToken.None), GetClientCredentials(), CallbackUrl.AbsoluteUri, CancellationToken.None);

				return await this.GetTemporaryCredentialsAddressAsync();
			}
			catch (TelvonexWebException e)
			{
				Log.Warn("Could not get temporary credentials from server: {0}", e);
				return null;
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn("Failed to get temporary credentials: {0}", e);
				return null;
			}
		}

		/// <summary>
		/// Returns true only when the token exchange and the account storage both finish; if
		/// temporary credentials were never acquired, the service gets a null value for them.
		/// </summary>
		public async Task<bool> TryStoreTokenCredentialsAsync(string verificationPin)
		{
			try
			{
				Log.Info("Acquiring token credentials using verifier");

				TokenCredentials tokenCredentials = await this.oAuthService.AcquireTokenCredentialsAsync(
					await this.telvonexOAuthEndpointsService.GetTokenCredentialsEndpointAsync(CancellationToken.None),
					GetClientCredentials(),
					this.temporaryCredentials,
					verificationPin,
					CancellationToken.None);

				await this.StoreMyTelvonexAccountAsync(tokenCredentials);
				return true;
			}
			catch (TelvonexWebException e)
			{
				Log.Warn("Could not get token credentials from server: {0}", e);
				return false;
			}
			catch (COMException e)
			{
				// Caught before the general handler, so a COMException is logged as an error
				// rather than a warning.
				Log.Error("Unknown COMException, {0}", e);
				return false;
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn("Failed to store token credentials: {0}", e);
				return false;
			}
		}

		private static ClientCredentials GetClientCredentials()
		{
			return OAuthConstants.ClientConsumerCredentials;
		}

		/// <summary>
		/// Without a preferred language, "en-us" is used, and the helper rewrites it with an
		/// underscore separator. All values are formatted with the invariant culture so that
		/// version numbers keep their dot separators.
		/// </summary>
		private async Task<Uri> GetTemporaryCredentialsAddressAsync()
		{
			string language = this.languageService.TryGetPreferredLanguage() ?? FallbackLocale;

			return new Uri
			(
				string.Format(CultureInfo.InvariantCulture, AddressFormat, await this.telvonexOAuthEndpointsService.GetAuthorizeEndpointAsync(CancellationToken.None),
					CA.Core.Localization.LanguageCodeHelper.GetFiveLetterLanguageCode(language, "_"), this.temporaryCredentials.Token, this.productInformation.ProductVersion, Environment.OSVersion.Version)
			);
		}

		/// <summary>
		/// The e-mail lookup runs only when both token and secret are non-empty; otherwise, or if
		/// the lookup fails, the user name is stored as an empty string. An existing account is
		/// updated in place, and a new one is created only when none is stored; both paths write
		/// the same five fields and save them.
		/// </summary>
		private async Task StoreMyTelvonexAccountAsync(TokenCredentials credentials)
		{
			UserInfo userInfo = null;
			if (!string.IsNullOrEmpty(credentials.Token) && !string.IsNullOrEmpty(credentials.Secret))
			{
				// The lookup runs on the thread pool, and it is awaited before userInfo is read,
				// so the assignment in the lambda is complete by then.
				await Task.Run(async () => { userInfo = await this.TryGetMyTelvonexAccountAsync(credentials); });
			}

			MyTelvonexAccount myTelvonexAccount = this.myTelvonexSettingsService.TryGetMyTelvonexAccount();
			if (myTelvonexAccount != null)
			{
				myTelvonexAccount.UserName = userInfo?.Email ?? string.Empty;
				myTelvonexAccount.Token = credentials.Token;
				myTelvonexAccount.Secret = credentials.Secret;
				myTelvonexAccount.SharedSecret = GetClientCredentials().SharedSecret;
				myTelvonexAccount.Identifier = GetClientCredentials().Identifier;
				this.myTelvonexSettingsService.SetMyTelvonexAccount(myTelvonexAccount);
				return;
			}

			var newAccount = new MyTelvonexAccount
			{
				UserName = userInfo?.Email ?? string.Empty,
				Token = credentials.Token,
				Secret = credentials.Secret,
				SharedSecret = GetClientCredentials().SharedSecret,
				Identifier = GetClientCredentials().Identifier
			};

			this.myTelvonexSettingsService.SetMyTelvonexAccount(newAccount);
		}

		/// <summary>
		/// Returns null instead of throwing on any non-fatal failure, so the credentials are still
		/// stored without an e-mail.
		/// </summary>
		private async Task<UserInfo> TryGetMyTelvonexAccountAsync(TokenCredentials credentials)
		{
			try
			{
				return await this.userClient.GetUserInfoAsync(credentials, CancellationToken.None);
			}
			catch (UserAccountWebException e)
			{
				Log.Info("Could not get user info. {0}", e);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Info("Failed to get user info. {0}", e);
			}

			return null;
		}
	}
}

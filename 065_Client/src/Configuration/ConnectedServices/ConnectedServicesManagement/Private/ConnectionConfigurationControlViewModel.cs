/*
 * Backs a connected-services configuration panel for one selected server. It copies site
 * registration data into bindable properties and opens cached component web pages as dialogs for
 * connect, disconnect and region change. It calls server facades to switch licensing, remote
 * access v2 and uplink, and opens external browser pages, falling back to built-in URLs when the
 * server gives none. One lazily created CancellationTokenSource is shared by every awaited server
 * call and is canceled on unload. SelectedServerId must be set before the commands do useful work,
 * and the dialogs need UpdateSiteRegistration to have supplied the web page keys.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Components;
using Telvonex.UI.Mvvm;
using CA.Core.Localization;
using CA.Core.Processes;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.LicenseHandlingNew;
using Client.Common.UI.Controls.Web;
using Client.ComponentDialog;
using Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private;
using Client.Themes.Constants;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration.Dtos;
using WindowsClientApi.Services.Cloud.Onboarding;
using WindowsClientApi.Services.Cloud.Onboarding.Dtos;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private
{
	public class ConnectionConfigurationControlViewModel : ViewModelBase
	{
		private const string DefaultLicenseManagerUrl = "https://cloud-portal.example/organization/license/";
		private const string DefaultAcsProLauncherUrl = "https://cloud-portal.example/acs-pro/apl/";

		/// <summary>
		/// Used with OrganizationIdPrefix: an OrganizationId of "7" is sent as
		/// org=arn:organization:7 when the query is rebuilt in OpenBrowserTo.
		/// </summary>
		private const string OrganizationIdQueryParameter = "org";
		private const string OrganizationIdPrefix = "arn:organization:";
		private const string LanguageQueryParameter = "lang";
		private const string ThemeQueryParameter = "theme";

		private readonly IComponentDialogService componentDialogService;
		private readonly IWebPageCacheService webPageCacheService;
		private readonly IConnectivityStatusService connectivityStatusService;
		private readonly IProcessService processService;
		private readonly ICloudOnboardingFacade cloudOnboardingFacade;
		private readonly ILicenseFacade licenseFacade;
		private readonly ILocalizationService localizationService;
		private readonly IThemeSelectorService themeSelectorService;
		private readonly IServerInformationService serverInformationService;

		/// <summary>
		/// Created on first use by whichever async operation runs first (??=), then reused by all
		/// later ones until OnUnloaded cancels it and clears the field, so the next operation after
		/// an unload gets a fresh source.
		/// </summary>
		private CancellationTokenSource cts;
		/// <summary>
		/// Last value passed to UpdateSiteRegistration, null before the first call or after a null
		/// update; the three dialog methods read their web page keys from it.
		/// </summary>
		private SiteRegistrationInformationDto siteRegistrationInformation;

		public ConnectionConfigurationControlViewModel(
			IComponentDialogService componentDialogService,
			IWebPageCacheService webPageCacheService,
			IConnectivityStatusService connectivityStatusService,
			IProcessService processService,
			ICloudOnboardingFacade cloudOnboardingFacade,
			ILicenseFacade licenseFacade,
			ILocalizationService localizationService,
			IThemeSelectorService themeSelectorService,
			IServerInformationService serverInformationService)
		{
			this.componentDialogService = componentDialogService;
			this.webPageCacheService = webPageCacheService;
			this.connectivityStatusService = connectivityStatusService;
			this.processService = processService;
			this.cloudOnboardingFacade = cloudOnboardingFacade;
			this.licenseFacade = licenseFacade;
			this.localizationService = localizationService;
			this.themeSelectorService = themeSelectorService;
			this.serverInformationService = serverInformationService;

			// Dialog openers and the local web client are synchronous relay commands; the others
			// await server calls and catch their own exceptions.
			ConnectCommand = new RelayCommand(OpenConnectDialog);
			DisconnectCommand = new RelayCommand(OpenDisconnectDialog);
			SwapRegionCommand = new RelayCommand(OpenRegionDialog);
			ToggleLicenseManagerCommand = new AsyncCommand(ToggleLicenseManagerAsync);
			GoToLicenseManagerCommand = new AsyncCommand(GoToLicenseManagerAsync);
			ToggleSecureRemoteAccessV2Command = new AsyncCommand(ToggleSecureRemoteAccessV2Async);
			ToggleUplinkCommand = new AsyncCommand(ToggleUplinkAsync);
			GoToLocalWebClientCommand = new RelayCommand(GoToLocalWebClient);
			GoToCloudWebClientCommand = new RelayCommandAsync(GoToCloudWebClientAsync);
			GoToAcsProLauncherCommand = new RelayCommandAsync(GoToAcsProLauncherAsync);

			// Both component flags start true; this class never writes them or the warning texts
			// again, so they change only through their public setters.
			AreRequiredComponentsRunning = true;
			AreRelatedComponentsRunning = true;
		}

		public ICommand ConnectCommand { get; }
		public ICommand DisconnectCommand { get; }
		public ICommand SwapRegionCommand { get; }
		public ICommand ToggleLicenseManagerCommand { get; }
		public ICommand GoToLicenseManagerCommand { get; }
		public ICommand ToggleSecureRemoteAccessV2Command { get; }
		public ICommand ToggleUplinkCommand { get; }
		public ICommand GoToLocalWebClientCommand { get; }
		public ICommand GoToCloudWebClientCommand { get; }
		public ICommand GoToAcsProLauncherCommand { get; }

		/// <summary>
		/// Plain auto-property with no change notification. ServerId.Empty makes the dialog methods
		/// and GoToLocalWebClient return early, while the toggles and URL lookups pass it to the
		/// facades unchecked.
		/// </summary>
		public ServerId SelectedServerId { get; set; }

		public bool SelectedServerConnectedViaSecureRemoteAccessV2
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool AreRequiredComponentsRunning
		{
			get => Get<bool>();
			set => Set(value);
		}

		public string RequiredComponentsNotRunningWarning
		{
			get => Get<string>();
			set => Set(value);
		}

		public bool AreRelatedComponentsRunning
		{
			get => Get<bool>();
			set => Set(value);
		}

		public string RelatedComponentsNotRunningWarning
		{
			get => Get<string>();
			set => Set(value);
		}

		public RegistrationStatus RegistrationStatus
		{
			get => Get<RegistrationStatus>();
			set => Set(value);
		}

		public bool LicenseManagerToggle
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool SecureRemoteAccessV2Toggle
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool ToggleSecureRemoteAccessV2InProgress
		{
			get => Get<bool>();
			set => Set(value);
		}

		/// <summary>
		/// Also raises change notification for the warning text, because that text is chosen from
		/// SecureRemoteAccessV2Toggle and must be re-read when a failure is flagged.
		/// </summary>
		public bool ToggleSecureRemoteAccessV2Failed
		{
			get => Get<bool>();
			set
			{
				Set(value);
				OnPropertyChanged(nameof(SecureRemoteAccessV2ToggleFailedWarning));
			}
		}

		public bool UplinkToggle
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool ToggleUplinkInProgress
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool ToggleUplinkFailed
		{
			get => Get<bool>();
			set
			{
				Set(value);
				OnPropertyChanged(nameof(UplinkToggleFailedWarning));
			}
		}

		/// <summary>
		/// Read after the catch block in ToggleUplinkAsync has reverted the toggle: the user
		/// switches uplink on, the call throws, UplinkToggle goes back to false, and setting
		/// ToggleUplinkFailed then shows the enable-failed text.
		/// </summary>
		public string UplinkToggleFailedWarning
		{
			get
			{
				if (UplinkToggle == false)
				{
					return Properties.Resources.ConnectedService_UplinkToggleEnableFailedWarning;
				}

				return Properties.Resources.ConnectedService_UplinkToggleDisableFailedWarning;
			}
		}

		/// <summary>
		/// Same choice as the uplink warning: a failed enable leaves the toggle reverted to false,
		/// giving the enable-failed text.
		/// </summary>
		public string SecureRemoteAccessV2ToggleFailedWarning
		{
			get
			{
				if (SecureRemoteAccessV2Toggle == false)
				{
					return Properties.Resources.ConnectedService_SecureRemoteAccessV2ToggleEnableFailedWarning;
				}

				return Properties.Resources.ConnectedService_SecureRemoteAccessV2ToggleDisableFailedWarning;
			}
		}

		public string OrganizationName
		{
			get => Get<string>();
			set => Set(value);
		}

		public string OrganizationId
		{
			get => Get<string>();
			set => Set(value);
		}

		public string InventoryId
		{
			get => Get<string>();
			set => Set(value);
		}

		public string CurrentRegion
		{
			get => Get<string>();
			set => Set(value);
		}

		/// <summary>
		/// Cancels any awaited server call still in flight; its exception then lands in that
		/// method's catch block.
		/// </summary>
		public override void OnUnloaded()
		{
			cts?.Cancel();
			cts = null;

			base.OnUnloaded();
		}

		/// <summary>
		/// A null DTO resets status to Offboarded and clears every text property, so bindings do
		/// not keep the previous organization; otherwise each field is copied and the status is
		/// converted.
		/// </summary>
		public void UpdateSiteRegistration(SiteRegistrationInformationDto newSiteRegistrationInformation)
		{
			siteRegistrationInformation = newSiteRegistrationInformation;
			if (siteRegistrationInformation != null)
			{
				RegistrationStatus = Convert.ToRegistrationStatus(siteRegistrationInformation.RegistrationStatus);
				OrganizationName = siteRegistrationInformation.OrganizationName;
				OrganizationId = siteRegistrationInformation.OrganizationId;
				InventoryId = siteRegistrationInformation.InventoryId;
				CurrentRegion = siteRegistrationInformation.Region;
			}
			else
			{
				RegistrationStatus = RegistrationStatus.Offboarded;
				OrganizationName = string.Empty;
				OrganizationId = string.Empty;
				InventoryId = string.Empty;
				CurrentRegion = string.Empty;
			}
		}

		/// <summary>
		/// Needs both a selected server and a registration with a connect page key; the key and
		/// server ID together look up the cached page. This dialog passes true as the second
		/// argument, disconnect and region pass false.
		/// </summary>
		private void OpenConnectDialog()
		{
			Log.Info("Clicked connect button");

			if (SelectedServerId == ServerId.Empty)
			{
				Log.Warn("Skipped opening connect dialog: Empty server ID");
				return;
			}

			// The property pattern fails on a null registration as well as on a null key, so
			// either case reaches the warning branch.
			if (siteRegistrationInformation?.SiteRegistrationWebPageKey is { } webPageKey &&
				webPageCacheService.TryFindWebPage(webPageKey, SelectedServerId, out ComponentWebPageModel webPageModel))
			{
				componentDialogService.OpenComponentDialog(webPageModel, true);
			}
			else
			{
				Log.Warn("Could not open connect dialog, no such web page registered.");
			}
		}

		private void OpenDisconnectDialog()
		{
			Log.Info("Clicked disconnect button");

			if (SelectedServerId == ServerId.Empty)
			{
				Log.Warn("Skipped opening disconnect dialog: Empty server ID");
				return;
			}

			if (siteRegistrationInformation?.DisconnectWebPageKey is { } webPageKey &&
				webPageCacheService.TryFindWebPage(webPageKey, SelectedServerId, out ComponentWebPageModel webPageModel))
			{
				componentDialogService.OpenComponentDialog(webPageModel, false);
			}
			else
			{
				Log.Warn("Could not open disconnect dialog, no such web page registered.");
			}
		}

		private void OpenRegionDialog()
		{
			Log.Info("Clicked swap region button");

			if (SelectedServerId == ServerId.Empty)
			{
				Log.Warn("Skipped opening swap region dialog: Empty server ID");
				return;
			}

			if (siteRegistrationInformation?.RegionWebPageKey is { } webPageKey &&
				webPageCacheService.TryFindWebPage(webPageKey, SelectedServerId, out ComponentWebPageModel webPageModel))
			{
				componentDialogService.OpenComponentDialog(webPageModel, false);
			}
			else
			{
				Log.Warn("Could not open swap region dialog, no such web page registered.");
			}
		}

		/// <summary>
		/// The bound toggle already holds the user's new value and is inverted because the service
		/// takes a force-offline flag: toggle on sends false. On failure only a log entry is
		/// written and the toggle keeps its new value.
		/// </summary>
		private async Task ToggleLicenseManagerAsync()
		{
			Log.Info($"User toggled automatic licensing to {LicenseManagerToggle}");

			try
			{
				cts ??= new CancellationTokenSource();
				await connectivityStatusService.ToggleForceOfflineAsync(SelectedServerId, !LicenseManagerToggle, cts.Token);
			}
			catch (Exception e)
			{
				Log.Warn($"Failed to toggle automatic licensing: {e}");
			}
		}

		/// <summary>
		/// A server-supplied URL is opened without the organization parameter; only the built-in
		/// default gets it. If the facade throws or returns a null result, url stays null and the
		/// default is used.
		/// </summary>
		private async Task GoToLicenseManagerAsync()
		{
			string url = null;
			bool appendOrganization = false;

			try
			{
				cts ??= new CancellationTokenSource();
				var result = await licenseFacade.GetLicenseManagerUrlAsync(SelectedServerId, cts.Token);
				url = result?.LicenseManagerUrl?.ToString();
			}
			catch (Exception e)
			{
				Log.Warn($"Failed to retrieve License Manager URL from server: {e}");
			}

			if (string.IsNullOrEmpty(url))
			{
				Log.Debug("Using default License Manager URL");
				url = DefaultLicenseManagerUrl;
				appendOrganization = true;
			}

			Log.Info("Opening License Manager in external browser...");

			OpenBrowserTo(url, appendOrganization: appendOrganization);
		}

		/// <summary>
		/// When the current connection uses remote access v2, the method returns without a server
		/// call so the user does not cut off their own session; the toggle keeps the value just
		/// set.
		/// </summary>
		private async Task ToggleSecureRemoteAccessV2Async()
		{
			Log.Info($"User toggled Secure Remote Access v2 connection to {SecureRemoteAccessV2Toggle}");

			if (SelectedServerConnectedViaSecureRemoteAccessV2)
			{
				Log.Warn("Skipped toggling Secure Remote Access v2 connection, user connected via Secure Remote Access v2 (avoid locking out users)");
				return;
			}

			// Captured before the await so the rollback and log use the value that was requested,
			// not whatever the binding holds later.
			bool enable = SecureRemoteAccessV2Toggle;

			try
			{
				ToggleSecureRemoteAccessV2InProgress = true;
				ToggleSecureRemoteAccessV2Failed = false;

				cts ??= new CancellationTokenSource();
				OnboardingToggleRequestDto onboardingToggleRequest = new OnboardingToggleRequestDto(SelectedServerId, enable);
				await cloudOnboardingFacade.ToggleRemoteAccessV2Async(onboardingToggleRequest, cts.Token);
			}
			catch (Exception e)
			{
				string statusToggle = enable ? "on" : "off";
				Log.Warn($"Failed to toggle {statusToggle} Secure Remote Access v2: {e}");

				// The toggle is reverted before the failed flag is set, so the warning
				// notification raised by that setter reads the reverted value.
				SecureRemoteAccessV2Toggle = !enable;
				ToggleSecureRemoteAccessV2InProgress = false;
				ToggleSecureRemoteAccessV2Failed = true;
			}
		}

		private async Task ToggleUplinkAsync()
		{
			Log.Info($"User toggled ACS Pro Launcher connection to {UplinkToggle}");

			bool enable = UplinkToggle;

			try
			{
				ToggleUplinkInProgress = true;
				ToggleUplinkFailed = false;

				cts ??= new CancellationTokenSource();
				OnboardingToggleRequestDto onboardingToggleRequest = new OnboardingToggleRequestDto(SelectedServerId, enable);
				await cloudOnboardingFacade.ToggleUplinkAsync(onboardingToggleRequest, cts.Token);
			}
			catch (Exception e)
			{
				string statusToggle = enable ? "on" : "off";
				Log.Warn($"Failed to toggle {statusToggle} Uplink: {e}");

				// Same rollback order as the remote access toggle: revert first, then flag the
				// failure so the warning text matches.
				UplinkToggle = !enable;
				ToggleUplinkInProgress = false;
				ToggleUplinkFailed = true;
			}
		}

		private void GoToLocalWebClient()
		{
			if (SelectedServerId == ServerId.Empty)
			{
				Log.Debug("Could not open local web client, no server selected");
				return;
			}

			var localServerInformation = serverInformationService.TryGetServerInformation(SelectedServerId);
			if (localServerInformation is null || string.IsNullOrEmpty(localServerInformation.Address))
			{
				Log.Warn("Could not open local web client, no server address to use");
				return;
			}

			int localServerPort = localServerInformation.Port > 0 ? localServerInformation.Port : 443;
			string localWebClientUrl = $"https://{localServerInformation.Address}:{localServerPort}";

			Log.Debug($"Constructed local web client address '{localWebClientUrl}'");

			Log.Info("Opening local Web Client in external browser...");

			OpenBrowserTo(localWebClientUrl, appendOrganization: false);
		}

		/// <summary>
		/// TryGetUplinkUrlAsync reports success and URL as a tuple; a thrown exception counts as
		/// failure.
		/// </summary>
		private async Task GoToCloudWebClientAsync()
		{
			string url = string.Empty;
			bool isGettingUplinkUrlSuccessful;

			try
			{
				cts ??= new CancellationTokenSource();
				(isGettingUplinkUrlSuccessful, url) = await cloudOnboardingFacade.TryGetUplinkUrlAsync(new ServerIdDto(SelectedServerId), cts.Token);
			}
			catch (Exception e)
			{
				isGettingUplinkUrlSuccessful = false;
				Log.Warn($"Failed to retrieve cloud Web Client URL from server: {e}");
			}

			// Any failure or empty URL hands off to the launcher method, which does its own lookup
			// and its own default fallback.
			if (isGettingUplinkUrlSuccessful == false || string.IsNullOrEmpty(url))
			{
				Log.Info("Could not retrieve direct cloud Web Client URL from server, defaulting to the ACS Pro Launcher...");
				await GoToAcsProLauncherAsync();

				return;
			}

			Log.Info("Opening cloud Web Client in external browser...");

			OpenBrowserTo(url, appendOrganization: false);
		}

		/// <summary>
		/// Mirrors the license manager flow: a server URL is opened as given, while the built-in
		/// default gets the organization parameter.
		/// </summary>
		private async Task GoToAcsProLauncherAsync()
		{
			string url = string.Empty;
			bool appendOrganization = false;

			try
			{
				cts ??= new CancellationTokenSource();
				url = await cloudOnboardingFacade.GetAcsProLauncherUrlAsync(new ServerIdDto(SelectedServerId), cts.Token);
			}
			catch (Exception e)
			{
				Log.Warn($"Failed to retrieve ACS Pro Launcher URL from server: {e}");
			}

			if (string.IsNullOrEmpty(url))
			{
				Log.Info("Could not retrieve ACS Pro Launcher URL, falling back to default URL... ");
				url = DefaultAcsProLauncherUrl;
				appendOrganization = true;
			}

			Log.Info("Opening ACS Pro Launcher in external browser...");

			OpenBrowserTo(url, appendOrganization: appendOrganization);
		}

		/// <summary>
		/// appendThemeAndLanguage defaults to true and no caller here passes false, so every opened
		/// page gets lang and theme. A string that is not an absolute URI is logged and dropped.
		/// </summary>
		private void OpenBrowserTo(string url, bool appendThemeAndLanguage = true, bool appendOrganization = false)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) == false)
			{
				Log.Warn($"Skipped opening browser, failed to generate URL for '{url}'");
				return;
			}

			if (appendThemeAndLanguage || appendOrganization)
			{
				var uriBuilder = new UriBuilder(uri);
				// Existing query parameters of the URL are kept; assigning a key that already
				// exists replaces its value.
				var queryParams = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);

				if (appendThemeAndLanguage)
				{
					string language = localizationService.GetLanguageCodeSetting();
					queryParams[LanguageQueryParameter] = language;

					// The theme parameter is reduced to one of two words, "dark" or "light".
					string theme = NameHelper.IsDarkTheme(themeSelectorService.SelectedTheme) ? "dark" : "light";
					queryParams[ThemeQueryParameter] = theme;
				}

				// Skipped when OrganizationId is empty, as after a null registration update, so no
				// bare prefix is sent.
				if (appendOrganization && string.IsNullOrEmpty(OrganizationId) == false)
				{
					queryParams[OrganizationIdQueryParameter] = OrganizationIdPrefix + OrganizationId;
				}

				// With an empty starting query, language "en", dark theme and organization 7, the
				// rebuilt query is lang=en&theme=dark&org=arn%3aorganization%3a7, since the
				// collection encodes values when turned back into a string.
				uriBuilder.Query = queryParams.ToString() ?? string.Empty;
				uri = uriBuilder.Uri;
			}

			Log.Debug($"Opening browser for '{uri}'");
			// A failed open is only logged, and the log shows the URL as passed in rather than the
			// rebuilt one.
			if (processService.TryOpen(uri) == false)
			{
				Log.Warn($"Failed to opened browser while navigating to '{url}'");
			}
		}
	}
}

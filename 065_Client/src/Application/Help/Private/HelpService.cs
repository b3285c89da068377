/*
 * Opens help for a topic either online or from help files shipped next to the executing assembly,
 * then records the opened address in telemetry. ShowHelpTopic takes the offline path when there is
 * no internet connection or the settings force it, optionally asking first through a modal splash.
 * Otherwise it builds an online address from the topic and language. Both paths use an internal
 * web tab when that setting is on and a server is known, else an external browser, falling back to
 * the tab if the browser fails. TrackHelpOpen reports the used address only when anonymous data
 * sharing is allowed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.Localization;
using CA.Core.Net;
using CA.Core.Processes;
using CA.Core.Telemetering;
using CA.Core.Web;
using Client.Application.ApplicationWindow;
using Client.Common.Telemetering;
using Client.Common.UI.Customization;
using Client.Properties;

namespace Client.Application.Help.Private
{
	internal class HelpService : IHelpService
	{
		private const string DefaultRootAddress = "https://help.docs.example";
		private const string ProductName = "camera-station-pro";
		private readonly IMainWindowViewModel acsMainWindowViewModel;
		private readonly ILocalizationService localizationService;
		private readonly IInternetAvailabilityService internetAvailabilityService;
		private readonly IViewService viewService;
		private readonly ITelemetryConfigurationService telemetryConfigurationService;
		private readonly ICustomizationClientSettings clientSettings;
		private readonly Tabs.IOpenTabService openTabService;
		private readonly IServerInformationService serverInformationService;
		private readonly IProcessService processService;
		private readonly Func<string, IHelpSplashViewModel> helpSplashViewModelProvider;
		/// <summary>
		/// Set only while the splash dialog is open; ShowHelpTopic returns at once while it is
		/// true, so a help request made during the modal dialog is dropped.
		/// </summary>
		private bool isSplashOpen;

		public HelpService(
			IMainWindowViewModel acsMainWindowViewModel,
			ILocalizationService localizationService,
			IInternetAvailabilityService internetAvailabilityService,
			IViewService viewService,
			ITelemetryConfigurationService telemetryConfigurationService,
			ICustomizationClientSettings clientSettings,
			Tabs.IOpenTabService openTabService,
			IServerInformationService serverInformationService,
			IProcessService processService,
			Func<string, IHelpSplashViewModel> helpSplashViewModelProvider)
		{
			this.acsMainWindowViewModel = acsMainWindowViewModel;
			this.localizationService = localizationService;
			this.internetAvailabilityService = internetAvailabilityService;
			this.viewService = viewService;
			this.telemetryConfigurationService = telemetryConfigurationService;
			this.clientSettings = clientSettings;
			this.openTabService = openTabService;
			this.serverInformationService = serverInformationService;
			this.processService = processService;
			this.helpSplashViewModelProvider = helpSplashViewModelProvider;
		}

		public void ShowHelpTopic(string topic, Window owner = null)
		{
			if (isSplashOpen)
			{
				return;
			}

			string offlineHelpLanguage = localizationService.GetLanguageCodeSetting();
			string finalHelpAddress;

			if (!internetAvailabilityService.IsConnectedToInternet || clientSettings.ForceOfflineHelp)
			{
				if (clientSettings.ShowOfflineHelpSplash)
				{
					string webHelpAddress = BuildAddress(topic, offlineHelpLanguage);
					isSplashOpen = true;
					// The splash is given the online address; only a true result goes on to
					// offline help, and cancelling returns without telemetry.
					bool? helpSplashResult = viewService.ShowDialog<HelpSplashWindow>(acsMainWindowViewModel, helpSplashViewModelProvider(webHelpAddress));
					isSplashOpen = false;
					if (helpSplashResult != true)
					{
						return;
					}
				}

				finalHelpAddress = ShowOffLineHelp(offlineHelpLanguage, topic, owner);
			}
			else
			{
				string webHelpAddress = BuildAddress(topic, offlineHelpLanguage);
				if (clientSettings.UseInternalBrowserToShowHelp && serverInformationService.HasAnyServer)
				{
					openTabService.OpenWebPage(webHelpAddress, Resources.Help, default);
				}
				else
				{
					// When the external browser cannot be opened, the page goes to an internal
					// tab, and the early return skips TrackHelpOpen for this fallback.
					if (!processService.TryOpen(new Uri(webHelpAddress)))
					{
						Log.Warn($"Failed to open help in external browser. Fall back to internal web tab");
						openTabService.OpenWebPage(webHelpAddress, Resources.Help, default);
						return;
					}
				}

				finalHelpAddress = webHelpAddress;
			}

			TrackHelpOpen(finalHelpAddress);
		}

		/// <summary>
		/// If the language helper yields "de-DE", the file looked for is
		/// Help/de-de/camera-station-pro/index.html next to the executing assembly, falling back to
		/// the en-us file when that one is missing.
		/// </summary>
		private string ShowOffLineHelp(string locale, string topic, Window owner = null)
		{
			string language = LanguageCodeHelper.GetFiveLetterLanguageCode(locale, "-").ToLower(CultureInfo.InvariantCulture);
			string helpFile = String.Format(CultureInfo.InvariantCulture, @"Help/{0}/camera-station-pro/index.html", language);
			string helpFileFullPath = TryGetFullPath(helpFile);
			if (!File.Exists(helpFileFullPath))
			{
				// No offline help for the specificed language, default to en-us.
				helpFile = @"Help/en-us/camera-station-pro/index.html";
				helpFileFullPath = TryGetFullPath(helpFile);
			}

			string webBrowserExecutable = WebBrowserHelper.GetSystemDefaultBrowser();

			// Not expected to display message box because offline help should always be included in release version.
			if (string.IsNullOrEmpty(helpFileFullPath))
			{
				// An empty full path means path resolution threw; the user is told, and the
				// relative path is returned, which ShowHelpTopic still records in telemetry.
				ShowFileNotFoundMessageBox(owner, helpFile);
				return helpFile;
			}
			else if (!File.Exists(helpFileFullPath))
			{
				// Reached when even the en-us file is absent: the failure is only logged, and help
				// is still opened at that path.
				LogHelpFileError(helpFileFullPath);
			}

			string@file = helpFile.Substring("Help/".Length);
			const string hostName = "offlinehelp.local";
			// Joins the offlinehelp.local host, the path left after "Help/" and the topic as
			// fragment, as in en-us/camera-station-pro/index.html#export; this one address feeds
			// both the internal tab and telemetry.
			string offlineHelpAddressForTelemetry = $"https://{hostName}/{@file}#{topic}";
			if (clientSettings.UseInternalBrowserToShowHelp && serverInformationService.HasAnyServer)
			{
				openTabService.OpenWebPage(offlineHelpAddressForTelemetry, Resources.Help, default);
			}
			else
			{
				try
				{
					string argument = string.Format(CultureInfo.InvariantCulture, @"file://""{0}""#{1}", helpFileFullPath, topic);
					ProcessStartInfo startInfo = new ProcessStartInfo()
					{
						FileName = webBrowserExecutable,
						Arguments = argument,
						UseShellExecute = true,
					};
					Process.Start(startInfo);
				}
				catch (Win32Exception)
				{
					// Only a Win32Exception, as raised when the process cannot start, leads to the
					// internal tab; other exceptions leave this method.
					Log.Warn($"Failed to open help in external browser. Fall back to internal web tab");
					openTabService.OpenWebPage(offlineHelpAddressForTelemetry, Resources.Help, default);
				}
			}

			return offlineHelpAddressForTelemetry;
		}

		private void ShowFileNotFoundMessageBox(Window owner, string fileAddress)
		{
			Log.Warn($"Failed to open offline help file: {fileAddress}");
			viewService.ShowMessageBoxWithTelemetry(
				owner ?? System.Windows.Application.Current.MainWindow,
				Resources.HelpNotFound,
				Resources.Help,
				MessageBoxButton.OK,
				MessageBoxImage.Error,
				UserInteractionTelemetryResources.HelpFileNotFound);
		}

		/// <summary>
		/// Fills the format with the root address, product name, lowercased five-letter language
		/// and the topic as given, so topic "export" in en-us yields
		/// ?product=camera-station-pro&amp;language=en-us&amp;section=export after the root.
		/// </summary>
		private string BuildAddress(string topic, string locale)
		{
			string product = ProductName;

			string rootAddress = DefaultRootAddress;
			string addressFormat = "{0}/?product={1}&language={2}&section={3}";
			string language = LanguageCodeHelper.GetFiveLetterLanguageCode(locale, "-").ToLower(CultureInfo.InvariantCulture);

			return string.Format(
				CultureInfo.InvariantCulture,
				addressFormat,
				rootAddress,
				product,
				language,
				topic);
		}

		/// <summary>
		/// Resolves against the folder of the executing assembly without checking that the file
		/// exists; any non-fatal exception is logged and yields an empty string.
		/// </summary>
		private static string TryGetFullPath(string fileAddress)
		{
			try
			{
				return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileAddress));
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn($"Failed to access: {fileAddress}, {ex}");
			}

			return string.Empty;
		}

		/// <summary>
		/// Opening the file puts the concrete reason it is unusable, such as absence or a lock,
		/// into the log; every exception is caught here.
		/// </summary>
		private static void LogHelpFileError(string file)
		{
			Log.Warn($"Track file error: {file}");
			try
			{
				using (var fs = File.Open(file, FileMode.Open))
				{
					if (!fs.CanRead)
					{
						Log.Warn($"Failed to read: {file}");
					}
				}
			}
			catch (Exception e)
			{
				Log.Warn($"Failed to access: {file}, {e}");
			}
		}

		private void TrackHelpOpen(string address)
		{
			if (!telemetryConfigurationService.CanShareAnonymousData)
			{
				return;
			}

			TelemetryProperties properties = new TelemetryProperties
			{
				[TelemetryProperty.Action] = address,
			};

			Telemetry.Event(TelemetryCategory.UserInteraction, UserInteractionTelemetryResources.HelpOpen, properties);

			Log.Info("ControlEvent - Opening help address: {0}", address);
		}
	}
}

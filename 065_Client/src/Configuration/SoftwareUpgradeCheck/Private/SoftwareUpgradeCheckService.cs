/*
 * Checks a web endpoint for a newer program version when a non-empty server is selected. The check
 * only runs if the user can manage that server's system and its interval setting is not Never.
 * CheckForUpdatesAsync fetches XML over HTTP and parses it with TryParseLatestVersion. When a
 * version is found, it raises MessageAdded with a command that opens the installer link. After the
 * HTTP exchange completes, it saves the check time through the settings facade and raises
 * UpgradeCheckPerformed.
 */
using Client.Configuration.ConnectedServices.SoftwareUpgradeCheck;
using Client.Configuration.ConnectedServices.SoftwareUpgradeCheck.Private;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Client.Common;
using Client.Common.Cache;
using Client.Common.NotificationArea;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.SoftwareUpgradeCheck.Private
{
	[SingleInstance]
	[AcsOnly]
	public class SoftwareUpgradeCheckService : INotificationMessageService, ISoftwareUpgradeCheckService
	{
		private readonly IProductInformation productInformation;
		private readonly ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade;
		private readonly IProductNames productNames;
		private readonly ICacheService cacheService;

		/// <summary>
		/// Both the current and installed query parameters use the same {0}, so the one file
		/// version fills both.
		/// </summary>
		private readonly string updateCheckUriFormat = "https://www.vendor.example/core/ci/sa/version/quick_version.php?v=1&methodname=prodversion&product=acs&current={0}&installed={0}";

		public SoftwareUpgradeCheckService(IProductInformation productInformation, IServerSelectionService serverSelectionService, ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade, IProductNames productNames, ICacheService cacheService)
		{
			this.productInformation = productInformation;
			this.softwareUpgradeCheckSettingsFacade = softwareUpgradeCheckSettingsFacade;
			this.productNames = productNames;
			this.cacheService = cacheService;

			// Each change of the selected server can start a check, so the automatic path needs no
			// explicit call.
			serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
		}

		public event EventHandler<MessageAddedEventArgs> MessageAdded;
		public event EventHandler<MessageRemovedEventArgs> MessageRemoved;
		public event EventHandler<UpgradeCheckPerformedEventArgs> UpgradeCheckPerformed;

		public void Initialize(IViewModelBase o)
		{
		}

		/// <summary>
		/// Returns true only after the check time was saved. Returns false on an HTTP request
		/// failure, a timeout, a parse error or a save failure. Cancellation through ct itself is
		/// not caught and surfaces to the caller.
		/// </summary>
		public async Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct)
		{
			using (var httpClient = new HttpClient())
			{
				try
				{
					string checkUri = string.Format(CultureInfo.InvariantCulture, updateCheckUriFormat, this.productInformation.FileVersion);

					var response = await httpClient.GetAsync(checkUri, ct);

					// A non-success status skips parsing without failing: control falls through to
					// saving the check time, and the method returns true.
					if (response.IsSuccessStatusCode == true)
					{
						string latestVersionDocumentRawXml = await response.Content.ReadAsStringAsync();

						var result = TryParseLatestVersion(latestVersionDocumentRawXml, out var latestVersion);

						switch (result)
						{
							case SoftwareUpgradeCheckResult.NoNewVersionAvaible:
								break;

							case SoftwareUpgradeCheckResult.NewVersionAvailable:
								RaiseNewVersionAvailableEvent(latestVersion);
								break;

							case SoftwareUpgradeCheckResult.Error:
								return false;

							default:
								throw Asserter.FailException("Unknown result: {0}", result);
						}
					}
				}
				catch (HttpRequestException exception)
				{
					Log.Warn("Failed to check for update: {0}", exception.Message);
					return false;
				}
				catch (OperationCanceledException exception) when (!ct.IsCancellationRequested)
				{
					Log.Warn("Update check timed out: {0}", exception.Message);
					return false;
				}

				// Reached only when the HTTP exchange neither failed nor timed out. Recording
				// uses CancellationToken.None so a cancelled check does not skip saving the check
				// time.
				try
				{
					await this.softwareUpgradeCheckSettingsFacade.VersionCheckPerformedAsync(serverId, CancellationToken.None);
				}
				catch (System.ServiceModel.CommunicationException exception)
				{
					Log.Warn("Failed to save program version check time: {0}", exception);
					return false;
				}

				// Raised only after the time was saved. It carries the UTC time at which the event
				// is raised, not a value read back from the server.
				this.UpgradeCheckPerformed?.Invoke(this, new UpgradeCheckPerformedEventArgs(DateTime.UtcNow));

				return true;
			}
		}

		private void RaiseNewVersionAvailableEvent(SoftwareVersionUpgrade softwareVersionUpgrade)
		{
			var command = new RelayCommand(() => OpenDownloadUri(softwareVersionUpgrade.InstallerDownloadUri));

			string message = Resources.NewSoftwareVersionAvailable.FormatUI(this.productInformation.ProductName, softwareVersionUpgrade.Version, this.productNames.ServerProductName);

			this.MessageAdded?.Invoke(this, new MessageAddedEventArgs(message, MessageTypeAndPriority.NewSoftwareVersionAvailable, command));
		}

		private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
		{
			// An empty id means no server is selected, so there is no server whose permissions or
			// settings could be read.
			if (e.NewServerId != ServerId.Empty)
			{
				// The event handler cannot await, so the returned task is handed to FailOnFaulted
				// instead, with no token to cancel it.
				this.CheckForUpdatesIfNeededAsync(e.NewServerId, CancellationToken.None).FailOnFaulted();
			}
		}

		private async Task CheckForUpdatesIfNeededAsync(ServerId serverId, CancellationToken ct)
		{
			var cache = this.cacheService.TryGetCache<IUserPermissionCache>(serverId);

			// A missing permission cache is treated the same as lacking CanManageSystem, so the
			// check is skipped.
			if (cache == null || cache.Permissions.CanManageSystem == false)
			{
				Log.Debug("Not enough permission to check for new program versions.");
				return;
			}

			try
			{
				var settings = await this.softwareUpgradeCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(serverId, ct);

				if (settings.CheckForUpgradeInterval == CheckForUpgradeIntervalDto.Never)
				{
					Log.Debug("Program version update check is disabled");
					return;
				}
			}
			catch (System.ServiceModel.CommunicationException exception)
			{
				Log.Warn("Failed to get program version update check settings: {0}", exception);
				return;
			}

			// Reached only with permission and an interval other than Never; the interval's value
			// is not consulted beyond that here.
			await this.CheckForUpdatesAsync(serverId, ct);
		}

		/// <summary>
		/// Returns Error with null output for unparseable XML or a Version lacking Number,
		/// Installer or an absolute Installer URI. Returns NoNewVersionAvaible when no matching
		/// Version exists, otherwise NewVersionAvailable.
		/// </summary>
		private static SoftwareUpgradeCheckResult TryParseLatestVersion(string rawXml, out SoftwareVersionUpgrade softwareVersionUpgrade)
		{
			XElement document;

			try
			{
				document = XElement.Parse(rawXml);
			}
			catch (XmlException)
			{
				softwareVersionUpgrade = null;
				return SoftwareUpgradeCheckResult.Error;
			}

			// The document may contain multiple version elements with different "branches" (like beta), thus we take the last
			// version element of the PribeVo product, that is the most recent version.
			var latestVersionElement = document
										.Elements("Product")
										.Where(e => e.Attributes("Name").Any(a => a.Value == "PribeVo"))
										.Elements("Versions")
										.Elements("Version")
										.LastOrDefault();
			if (latestVersionElement == null)
			{
				Log.Info("No new program version avaiable");
				softwareVersionUpgrade = null;
				return SoftwareUpgradeCheckResult.NoNewVersionAvaible;
			}

			string version = latestVersionElement.Attributes("Number").FirstOrDefault()?.Value;
			if (version == null)
			{
				Log.Warn("Failed to parse latest version from XML: {0}", document.ToString());
				softwareVersionUpgrade = null;
				return SoftwareUpgradeCheckResult.Error;
			}

			string installerUri = latestVersionElement.Attributes("Installer").FirstOrDefault()?.Value;
			if (installerUri == null)
			{
				Log.Warn("Failed to parse latest version from XML: {0}", document.ToString());
				softwareVersionUpgrade = null;
				return SoftwareUpgradeCheckResult.Error;
			}

			// For example, a relative path such as /downloads/setup.exe fails UriKind.Absolute and
			// yields Error.
			if (Uri.TryCreate(installerUri, UriKind.Absolute, out Uri installerDownloadUri) == false)
			{
				Log.Warn("Failed to parse latest version from XML: {0}", document.ToString());
				softwareVersionUpgrade = null;
				return SoftwareUpgradeCheckResult.Error;
			}

			Log.Info("Successfully parsed latest program version to {0}, downloadable from {1}", version, installerDownloadUri);
			softwareVersionUpgrade = new SoftwareVersionUpgrade(version, installerDownloadUri);
			// No comparison with the installed version happens here; any complete Version element
			// yields NewVersionAvailable.
			return SoftwareUpgradeCheckResult.NewVersionAvailable;
		}

		private static void OpenDownloadUri(Uri downloadUri)
		{
			Process.Start(downloadUri.ToString());
		}
	}
}

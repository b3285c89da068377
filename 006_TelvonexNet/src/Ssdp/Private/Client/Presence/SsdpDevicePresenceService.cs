using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Net.Discovery;

namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
	/// <summary>
	/// Tracks devices from passive notifications and active searches, downloads their descriptions
	/// and raises hello and bye events.
	/// </summary>
	internal class SsdpDevicePresenceService : ISsdpDevicePresenceService, IDisposable
	{
		public event EventHandler<DevicePresenceEventArgs> DeviceHello;
		public event EventHandler<DevicePresenceEventArgs> DeviceBye;

		/// <summary>
		/// A device that left is forgotten after ten minutes; any device is forgotten five hours
		/// after first being seen, so that its history and cached description are refreshed.
		/// </summary>
		private static readonly TimeSpan SaveLeavingDevicePresenceDuration = TimeSpan.FromMinutes(10);
		private static readonly TimeSpan SaveDevicePresenceAtMostDuration = TimeSpan.FromHours(5);

		// Search criteria for active search
		private readonly SsdpParameters ssdpParameters;

		// To make sure a device is fully qualified
		private readonly ICachedDeviceDescriptionDownloader deviceDescriptionDownloader;

		// To filter devices that are only reporting false announcements etc.
		private readonly Func<DateTime, DevicePresence> devicePresenceProvider;
		private readonly Func<SsdpParameters, ISsdpActiveSearchClient> activeSearchClientProvider;

		private readonly ConcurrentDictionary<string, DevicePresence>
			presenceLookup = new ConcurrentDictionary<string, DevicePresence>();

		private readonly ITimeSource timeSource;

		private ISsdpPassiveSearchClient passiveSearchClient;
		private bool hasStartedPassiveSearch;

		public SsdpDevicePresenceService(
			// Context
			SsdpParameters ssdpParameters,
			Func<SsdpParameters, ISsdpActiveSearchClient> activeSearchClientProvider,
			Func<SsdpParameters, ISsdpPassiveSearchClient> passiveSearchClientProvider,
			// Input
			ICachedDeviceDescriptionDownloader deviceDescriptionDownloader,
			Func<DateTime, DevicePresence> devicePresenceProvider,
			ITimeSource timeSource)
		{
			this.ssdpParameters = ssdpParameters;
			this.deviceDescriptionDownloader = deviceDescriptionDownloader;
			this.timeSource = timeSource;
			this.devicePresenceProvider = devicePresenceProvider;
			this.activeSearchClientProvider = activeSearchClientProvider;
			this.passiveSearchClient = passiveSearchClientProvider.Invoke(ssdpParameters);

			// Empty handlers make the events non-null, so they can be raised without checking for
			// subscribers.
			DeviceBye += (a, e) => { };
			DeviceHello += (a, e) => { };
		}

		public void StartPassiveSearch()
		{
			if (this.hasStartedPassiveSearch)
			{
				Log.Info("Passive search already started");
				return;
			}

			Log.Debug("Starting passive search");

			this.passiveSearchClient.DeviceFound += this.PassiveNotificationReceived;
			this.passiveSearchClient.StartSearch();
			this.hasStartedPassiveSearch = true;
		}

		public async Task StartActiveSearchAsync(IPartialResult<DevicePresenceEventArgs> progress, CancellationToken ct)
		{
			Log.Debug("Starting active search");

			// Handlers are raised by the search client and may add to this collection while the search
			// runs; it is awaited only after the search ends and the handler is detached.
			var childTasks = new ConcurrentBag<Task>();

			// Avoid using Func<> to keep the totaly type structure look down.
			EventHandler<SsdpDeviceNotifyEventArgs> activeSearchOnDeviceFound =
				(_, args) =>
					{
						Task activeNotificationTask = this.ActiveNotificationReceivedAsync(progress, args);
						childTasks.Add(activeNotificationTask);
					};

			ISsdpActiveSearchClient activeSearchClient = this.activeSearchClientProvider.Invoke(this.ssdpParameters);
			activeSearchClient.DeviceFound += activeSearchOnDeviceFound;
			try
			{
				// Wait for search to finish or be canceled
				await activeSearchClient.SearchAsync(ct);
			}
			finally
			{
				// Clean up resourcses used in active search.
				activeSearchClient.DeviceFound -= activeSearchOnDeviceFound;
				activeSearchClient.Dispose();
			}

			// Wait for all description downloads to finish
			await Task.WhenAll(childTasks);
		}

		public void Dispose()
		{
			if (this.passiveSearchClient != null)
			{
				// Remove objects that uses non-managed resourcses.
				this.passiveSearchClient.Dispose();
				this.passiveSearchClient = null;
			}
		}

		private Task ActiveNotificationReceivedAsync(
			IPartialResult<DevicePresenceEventArgs> progress,
			SsdpDeviceNotifyEventArgs e)
		{
			return this.HandleAnnouncingAsync(
				e.Device,
				(dev, desc) => ReportResultAsProgress(dev, desc, progress));
		}

		private void PassiveNotificationReceived(object sender, SsdpDeviceNotifyEventArgs e)
		{
			// A leave is processed before an announce; only these two notification types are acted
			// on.
			if (e.Device.NotificationType == NotificationType.Leave)
			{
				this.HandleLeaving(e.Device);
			}

			if (e.Device.NotificationType == NotificationType.Announce)
			{
				// Not awaited, so the notification callback is not held up while the description
				// downloads.
				this.HandleAnnouncingAsync(e.Device, this.ReportResultAsEvent).FailOnFaulted();
			}
		}

		private void HandleLeaving(SsdpDevice device)
		{
			// Use previous gathered description if available
			DevicePresence devicePresence = this.GetDevicePresence(device);

			// Report notification
			devicePresence.BlockingPolicy.ReportNotification(PolicyEventType.Leave);
			devicePresence.SaidGoodByeAt = this.timeSource.GetUtcTime();

			// Without a description no bye is raised, so a device never reported as arriving is
			// never reported as leaving.
			if (devicePresence.CachedDescription == null)
			{
				// Device do not have a cached description; nothing to report for now
				return;
			}

			this.DeviceBye(this, new DevicePresenceEventArgs(device, devicePresence.CachedDescription));
		}

		private async Task HandleAnnouncingAsync(SsdpDevice device, Action<SsdpDevice, XDocument> resultCallback)
		{
			DevicePresence devicePresence = this.GetDevicePresence(device);

			// Report notification
			devicePresence.BlockingPolicy.ReportNotification(PolicyEventType.Announce);
			// A blocked device is skipped without attempting a download and without raising any
			// event.
			if (devicePresence.BlockingPolicy.IsEnforced())
			{
				Log.Warn("Ssdp device have the disruptive behavior policy enforced ({0}).", device.UniqueServiceName);
				return;
			}

			try
			{
				// Use previous gathered description if available
				XDocument description =
					await this.deviceDescriptionDownloader.DownloadDescriptionAsync(device.UniqueServiceName, device.ConnectionHandler);

				// Report success to policy
				devicePresence.BlockingPolicy.ReportNotification(PolicyEventType.DownloadSuccess);
				
				// Keep the description on the device presence
				devicePresence.CachedDescription = description;

				resultCallback(device, description);
			}
			catch (Exception)
			{
				Log.Info("Failed to get xml device description from {0}", device.UniqueServiceName);

				// Report failure to history
				devicePresence.BlockingPolicy.ReportNotification(PolicyEventType.DownloadFailed);
			}
		}

		private static void ReportResultAsProgress(
			SsdpDevice device,
			XDocument xmlDescription,
			IPartialResult<DevicePresenceEventArgs> progress)
		{
			progress.Report(new DevicePresenceEventArgs(device, xmlDescription));
		}

		private void ReportResultAsEvent(SsdpDevice device, XDocument description)
		{
			this.DeviceHello(this, new DevicePresenceEventArgs(device, description));
		}

		private DevicePresence GetDevicePresence(SsdpDevice device)
		{
			// Getting Presense is the first thing that
			// happens with every request (announce, bye bye |etc..)
			// so lets do some cleanup or signal that things got dirty
			this.PerformPresenceLookupHousekeeping();

			// getOrDefeault func prevent to many calls the the provider:
			// "If key already exists, 'addValueProvider' will not be invoked." MSDN
			return this.presenceLookup.GetOrAdd(
				device.UniqueServiceName,
				uniqueServiceName => this.devicePresenceProvider(this.timeSource.GetUtcTime()));
		}

		private void PerformPresenceLookupHousekeeping()
		{
			// Enumerating a concurrent dictionary while removing from it does not throw.
			foreach (KeyValuePair<string, DevicePresence> keyValue in this.presenceLookup)
			{
				if (this.HasExpired(keyValue.Value.SaidGoodByeAt, SaveLeavingDevicePresenceDuration)
				 || this.HasExpired(keyValue.Value.FirstSeenAt, SaveDevicePresenceAtMostDuration))
				{
					DevicePresence presenceRemoved;
					if (this.presenceLookup.TryRemove(keyValue.Key, out presenceRemoved))
					{
						Log.Debug("Removed old DevicePresence from lookup ({0})", keyValue.Key);
					}

					// The cached download is dropped along with the presence so that a returning
					// device is downloaded again.
					this.deviceDescriptionDownloader.RemoveDownloadedDescription(keyValue.Key);
				}
			}
		}

		private bool HasExpired(DateTime date, TimeSpan olderThan)
		{
			DateTime oldestAllowed = this.timeSource.GetUtcTime() - olderThan;
			// Boundary inclusive: a date exactly olderThan ago counts as expired; MaxValue never
			// expires.
			return date <= oldestAllowed;
		}
	}
}

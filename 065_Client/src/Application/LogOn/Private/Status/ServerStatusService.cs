/*
 * Keeps one ServerStatus per server address and port and reports changes to the UI. Entries are
 * created and removed only by UpdateFromRecentConnectionsList. The Report methods and the server
 * information events only update entries that already exist, and they ignore unknown servers.
 * Every update goes through the notifier, which may batch it, and reaches ServerStatusChanged
 * through OnServerStatusChanged. Removals raise ServerStatusRemoved directly. All dictionary
 * access happens under a lock on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Application.LogOn.Private.Status.Events;
using Client.Application.LogOn.Services;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using System.Linq;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.FileSystem;
using System.Globalization;
using Telvonex.Core.Text;

namespace Client.Application.LogOn.Private.Status
{
	[SingleInstance]
	internal class ServerStatusService : IServerStatusService
	{
		public event EventHandler<ServerStatusChangedEventArgs> ServerStatusChanged;

		public event EventHandler<ServerStatusRemovedEventArgs> ServerStatusRemoved;

		private readonly IServerInformationService serverInformationService;

		private readonly IServerStatusChangedEventNotifier serverStatusChangedEventNotifier;

		private readonly IDispatcherService dispatcherService;

		/// <summary>
		/// The ServerStatus values are changed in place, so copies handed out still see later
		/// updates.
		/// </summary>
		private readonly IDictionary<ServerAddressAndPort, ServerStatus> serverStatuses;

		private readonly IFileVersionUtilities fileVersionUtilities;

		public ServerStatusService(
			IServerInformationService serverInformationService,
			IDispatcherService dispatcherService,
			IServerStatusChangedEventNotifierProvider eventNotifierProvider,
			IFileVersionUtilities fileVersionUtilities)
		{
			this.serverInformationService = serverInformationService;
			// The notifier calls back into OnServerStatusChanged with each single change or batch.
			serverStatusChangedEventNotifier = eventNotifierProvider.Provide(OnServerStatusChanged);
			this.dispatcherService = dispatcherService;
			serverStatuses = new Dictionary<ServerAddressAndPort, ServerStatus>();
			this.fileVersionUtilities = fileVersionUtilities;

			serverInformationService.ServerConnectionStateChanged += HandleConnectionStateChanged;
			serverInformationService.ServerRemoving += HandleServerRemoving;
			serverInformationService.ServerAdded += HandleServerAdded;
		}

		public IDictionary<ServerAddressAndPort, ServerStatus> GetAllServerStatuses()
		{
			lock (serverStatuses)
			{
				// A shallow copy: callers can enumerate it without the lock, but its values are
				// the same live objects.
				return serverStatuses.ToDictionary(d => d.Key, d => d.Value);
			}
		}

		public bool TryGetServerStatus(ServerId serverId, out ServerStatus serverStatus)
		{
			var list = GetAllServerStatuses().Values.ToList();
			// Linear search over the snapshot; the first match wins, and serverStatus is null when
			// nothing matches.
			serverStatus = list.FirstOrDefault(status => status.ServerData.ServerId == serverId);
			return serverStatus != null;
		}

		public void ReportLogOnStarted(ServerData serverData)
		{
			var key = Converter.ToServerAddressAndPort(serverData);
			// Both steps act only if the key already has an entry; the notification is started
			// before the new data is stored on the same object.
			UpdateServerStatus(key, ServerStatusCode.LogOnStarting);
			UpdateServerData(key, serverData);
		}

		public void ReportLogOnFinished(LogOnResult logOnResult)
		{
			var key = Converter.ToServerAddressAndPort(logOnResult);
			var code = Converter.ToServerStatusCode(logOnResult.ResultCode);
			UpdateServerStatus(key, code, logOnResult.ErrorDetails, logOnResult.CertificateValidationDetails);
		}

		public void ReportLogOnCanceled()
		{
			lock (serverStatuses)
			{
				// UpdateServerStatus takes the same lock again, which Monitor allows on one
				// thread; it changes only values, so enumerating Keys stays valid.
				foreach (var key in serverStatuses.Keys)
				{
					UpdateServerStatus(key, ServerStatusCode.LogOnCanceled);
				}
			}
		}

		public void ReportAllServersDisconnected()
		{
			lock (serverStatuses)
			{
				foreach (var key in serverStatuses.Keys)
				{
					UpdateServerStatus(key, ServerStatusCode.Disconnected);
				}
			}
		}

		public void ReportServerDisconnected(ServerData serverData)
		{
			var key = Converter.ToServerAddressAndPort(serverData);
			UpdateServerStatus(key, ServerStatusCode.Disconnected);
		}

		public void UpdateFromRecentConnectionsList(ServerList serverList)
		{
			// The first pass adds or refreshes an entry for each listed server; the second pass
			// drops entries whose key is no longer listed and raises ServerStatusRemoved for each.
			foreach (var serverData in serverList)
			{
				var serverAddressAndPort = Converter.ToServerAddressAndPort(serverData);
				lock (serverStatuses)
				{
					if (serverStatuses.TryGetValue(serverAddressAndPort, out var serverStatus))
					{
						// Unchanged content means no update and no notification.
						if (serverStatus.ServerData.ContentEquals(serverData))
						{
							continue;
						}

						serverStatus.ServerData = serverData;
						// Only the data changed, so the old code passed is the current code.
						serverStatusChangedEventNotifier.NotifyServerStatusChangedAsync(new ServerStatusChange(serverAddressAndPort, serverStatus, serverStatus.StatusCode))
							.CrashOnFaulted();
					}
					else
					{
						var newStatus = new ServerStatus(serverData);
						var info = serverInformationService.GetAllServerInformation().FirstOrDefault(serverInfo => serverInfo.IsSameAs(serverData));
						// A new entry takes its state from a live server matched by IsSameAs; with
						// no match, it starts Disconnected. Example: a listed server that is
						// already connected enters with its converted connection state, reported
						// as a change from Disconnected.
						var statusCode = info is null ? ServerStatusCode.Disconnected : Converter.ToServerStatusCode(serverInformationService.GetConnectionState(info.ServerId));

						newStatus.UpdateStatus(statusCode);

						serverStatuses.Add(serverAddressAndPort, newStatus);
						serverStatusChangedEventNotifier.NotifyServerStatusChangedAsync(new ServerStatusChange(serverAddressAndPort, newStatus, ServerStatusCode.Disconnected))
							.CrashOnFaulted();
					}
				}
			}

			lock (serverStatuses)
			{
				var keysFromOldList = serverStatuses.Keys;
				var keysFromNewList = serverList.Select(Converter.ToServerAddressAndPort);
				// ToList materializes the difference before anything is removed, so Keys is not
				// modified while Except still enumerates it.
				var keysNoLongerInList = keysFromOldList.Except(keysFromNewList).ToList();
				foreach (var key in keysNoLongerInList)
				{
					serverStatuses.Remove(key);
					OnServerStatusRemoved(new ServerStatusRemovedEventArgs(key));
				}
			}
		}

		protected virtual void OnServerStatusChanged(ServerStatusChangedEventArgs e)
		{
			RaiseEvent(ServerStatusChanged, e);
		}

		protected virtual void OnServerStatusRemoved(ServerStatusRemovedEventArgs e)
		{
			RaiseEvent(ServerStatusRemoved, e);
		}

		private void UpdateServerStatus(
			ServerAddressAndPort key,
			ServerStatusCode code,
			string? errorDetails = null,
			CertificateValidationDetails? certificateValidationDetails = null)
		{
			lock (serverStatuses)
			{
				if (serverStatuses.TryGetValue(key, out var serverStatus))
				{
					var oldStatusCode = serverStatus.StatusCode;

					// Certificate details are replaced only for CertificateFirstTrust; other codes
					// keep whatever details the data already holds.
					if(code == ServerStatusCode.CertificateFirstTrust)
						serverStatus.ServerData.CertificateValidationDetails = certificateValidationDetails;

					serverStatus.UpdateStatus(code, errorDetails);
					serverStatusChangedEventNotifier.NotifyServerStatusChangedAsync(new ServerStatusChange(key, serverStatus, oldStatusCode))
						.CrashOnFaulted();
				}
			}
		}

		private void UpdateServerData(ServerAddressAndPort key, ServerData serverData)
		{
			lock (serverStatuses)
			{
				if (serverStatuses.TryGetValue(key, out var serverStatus))
				{
					serverStatus.ServerData = serverData;
				}
			}
		}

		private void UpdateServerName(ServerAddressAndPort key, string name)
		{
			lock (serverStatuses)
			{
				if (serverStatuses.TryGetValue(key, out var serverStatus))
				{
					serverStatus.ServerData.Name = name;
				}
			}
		}

		private void HandleConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			if (e.NewConnectionState == ServerConnectionState.DisconnectedReconnectionFailure &&
				e.PreviousConnectionState == ServerConnectionState.DisconnectedLogOnFailure)
			{
				// Ignore this state change when there is more specific description to be used for the
				// particular LogOn error we are handling
				return;
			}
			if (e.NewConnectionState == ServerConnectionState.Connecting)
			{
				// Ignore Connecting transition since StatusDisplayService already handles that
				return;
			}

			var statusCode = Converter.ToServerStatusCode(e);
			// A server already gone from the information service leaves its entry untouched.
			var serverInformation = serverInformationService.TryGetServerInformation(e.ServerId);
			if (serverInformation is null)
			{
				return;
			}
			var key = Converter.ToServerAddressAndPort(serverInformation);

			string? errorDetails = null;

			// The version text is built only when the event carries a server file version;
			// StatusCodeString shows it as ErrorDetails for ProtocolVersionMismatch.
			if (e.ServerFileVersion != null)
			{
				var clientVersion = GetClientVersion();
				errorDetails = string.Format(CultureInfo.CurrentCulture, Resources.LogOnErrorMessage_VersionDetails, FormatFileVersion(clientVersion), FormatFileVersion(e.ServerFileVersion));
			}

			// The name is set first, so the same object already holds the new name when the change
			// is sent.
			UpdateServerName(key, serverInformation.Name);
			UpdateServerStatus(key, statusCode, errorDetails);
		}

		private Version GetClientVersion()
		{
			var fileVersionInfo = fileVersionUtilities.GetInfoForEntryAssembly();
			return fileVersionInfo.ToFileVersion();
		}

		private static string FormatFileVersion(Version fileVersion)
		{
			return Txt.I($"{fileVersion.Major}.{fileVersion.Minor:00}.{fileVersion.Build:000}");
		}

		/// <summary>
		/// Removal only marks the entry Disconnected; the entry stays until
		/// UpdateFromRecentConnectionsList drops it.
		/// </summary>
		private void HandleServerRemoving(object? sender, ServersChangedEventArgs e)
		{
			foreach (var serverId in e.ServerIds)
			{
				var serverInformation = serverInformationService.TryGetServerInformation(serverId);
				if (serverInformation is not null)
				{
					var key = Converter.ToServerAddressAndPort(serverInformation);
					UpdateServerStatus(key, ServerStatusCode.Disconnected);
				}
			}
		}

		private void HandleServerAdded(object? sender, ServersChangedEventArgs e)
		{
			foreach (var serverId in e.ServerIds)
			{
				var serverInformation = serverInformationService.TryGetServerInformation(serverId);
				if (serverInformation is not null)
				{
					var key = Converter.ToServerAddressAndPort(serverInformation);
					// The added server's current connection state, converted, replaces whatever
					// the entry held.
					var code = Converter.ToServerStatusCode(serverInformationService.GetConnectionState(serverId));

					UpdateServerName(key, serverInformation.Name);
					UpdateServerStatus(key, code);
				}
			}
		}

		/// <summary>
		/// The handler is captured as an argument, so the dispatched call uses the subscribers
		/// present at raise time; with none, nothing is dispatched. Handlers run later on the UI
		/// thread, not on the caller's thread.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T>? eventHandler, T eventArgs) where T : EventArgs
		{
			if (eventHandler != null)
			{
				dispatcherService.DispatchOnUIThreadAsync(() => eventHandler.Invoke(this, eventArgs))
					.CrashOnFaulted();
			}
		}
	}
}

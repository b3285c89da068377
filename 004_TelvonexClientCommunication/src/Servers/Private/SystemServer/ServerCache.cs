/*
 * Keeps a local map of the servers known to a communication server, filled from a full list and
 * then kept current by pushed add, remove, status and address notifications. RebuildCacheAsync
 * starts notification delivery, fetches the list and compares it with the map, while the four
 * private handlers apply single changes as they arrive. Every change is reported through events:
 * public Adding/Added and Removing/Removed carry only the ids chosen for public announcement,
 * while the Internal events carry every affected id. Two locks cooperate: addOrRemoveServersLock
 * is always taken outside serverDictionaryLock, so whole add or remove sequences don't interleave,
 * while short dictionary reads take only the inner lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using CA.Core.Text;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;


namespace Telvonex.ClientCommunication.Servers.Private.SystemServer
{
	[SingleInstance]
	public class ServerCache : IServerCache, IServerCacheInternal
	{
		private readonly IServerManagementFacade serverManagementFacade;
		private readonly IServerNotificationsFacade serverNotificationsFacade;
		/// <summary>
		/// Each RemoteResults wraps one private handler; the handlers run only through these
		/// objects, which are passed to StartReceivingEventsAsync during a rebuild.
		/// </summary>
		private readonly RemoteResults<ServerAddedEventArgsDto> remoteResultsServerAdded;
		private readonly RemoteResults<ServerRemovedEventArgsDto> remoteResultsServerRemoved;
		private readonly RemoteResults<ServerStatusChangedEventArgsDto> remoteResultsStatusChanged;
		private readonly RemoteResults<ServerAddressChangedEventArgsDto> remoteResultsAddressChanged;

		/// <summary>
		/// Guards only the servers dictionary itself; the CachedServer objects it holds are updated
		/// outside it.
		/// </summary>
		private readonly object serverDictionaryLock = new object();
		/// <summary>
		/// Held across a whole add or remove, including the Adding or Removing event, so two such
		/// sequences can't interleave; it is always taken before serverDictionaryLock.
		/// </summary>
		private readonly object addOrRemoveServersLock = new object();
		private readonly IDictionary<ServerId, CachedServer> servers = new Dictionary<ServerId, CachedServer>();


		public ServerCache(
			IServerManagementFacade serverManagementFacade,
			IServerNotificationsFacade serverNotificationsFacade)
		{
			this.serverManagementFacade = serverManagementFacade;
			this.serverNotificationsFacade = serverNotificationsFacade;
			this.remoteResultsServerAdded = new RemoteResults<ServerAddedEventArgsDto>(e => this.HandleServerAdded(e));
			this.remoteResultsServerRemoved = new RemoteResults<ServerRemovedEventArgsDto>(e => this.HandleServerRemoved(e));
			this.remoteResultsStatusChanged = new RemoteResults<ServerStatusChangedEventArgsDto>(e => this.HandleServerStatusChanged(e));
			this.remoteResultsAddressChanged = new RemoteResults<ServerAddressChangedEventArgsDto>(e => this.HandleServerAddressChanged(e));
		}


		public event EventHandler<ServersChangedEventArgs> ServersAdding;
		public event EventHandler<ServersChangedEventArgs> ServersAdded;
		public event EventHandler<ServersChangedEventArgs> ServersAddedInternal;
		public event EventHandler<ServersChangedEventArgs> ServersRemoving;
		public event EventHandler<ServersChangedEventArgs> ServersRemoved;
		public event EventHandler<ServersChangedEventArgs> ServersRemovedInternal;
		public event EventHandler<ServersChangedEventArgs> ServerStatusesChangedInternal;
		public event EventHandler<ServersChangedEventArgs> ServerAddressesChangedInternal;


		public IList<ICachedServer> Servers
		{
			get
			{
				lock (this.serverDictionaryLock)
				{
					// A new list is built under the lock, so callers get a snapshot they can
					// enumerate freely, though its entries are the same CachedServer objects the
					// cache keeps updating.
					return this.servers.Values.Select<CachedServer, ICachedServer>(s => s).ToList();
				}
			}
		}

		public ICachedServer TryGetServer(ServerId serverId)
		{
			lock (this.serverDictionaryLock)
			{
				CachedServer server;
				this.servers.TryGetValue(serverId, out server);
				return server;
			}
		}

		public Task RebuildCacheAsync()
		{
			Log.Debug("Rebuilding cache");

			// The rebuild runs on the thread pool; CommunicationException is handled inside it,
			// and any other exception surfaces through the returned task.
			return Task.Run(() => this.RebuildCacheInternalAsync());
		}

		public void CommunicationServerHasFailed()
		{
			var serverId = ServerId.Empty;
			CachedServer communicationServer;
			lock (this.serverDictionaryLock)
			{
				// Only the first server holding the Communication role is marked; if none is
				// cached, nothing changes and no event is raised.
				communicationServer = this.servers.Values
					.FirstOrDefault(s => s.ServerRoles.Contains(ServerRoleDto.Communication));
			}

			if (communicationServer != null)
			{
				communicationServer.UpdateStatus(ServerStatusDto.Faulted);
				serverId = communicationServer.ServerId;
				Log.Info("Marking communication server ({0}) as failed", serverId);
			}

			if (serverId != ServerId.Empty)
			{
				// Only the internal status event is raised; the server stays in the cache.
				this.OnServerStatusesChangedInternal(new List<ServerId> { serverId });
			}
		}

		public void Clear()
		{
			IReadOnlyList<ServerId> serversToRemove;
			IReadOnlyList<ServerId> serverIds;
			lock (this.addOrRemoveServersLock)
			{
				IReadOnlyList<CachedServer> cachedServers;
				lock (this.serverDictionaryLock)
				{
					cachedServers = this.servers.Values.ToList();
				}

				// Public Removing and Removed carry only servers whose ClientCachesStarted is set,
				// matching the servers that received public announcements on adding.
				serversToRemove = cachedServers
					.Where(server => server.ClientCachesStarted)
					.Select(server => server.ServerId)
					.ToList();
				this.OnServersRemoving(serversToRemove);

				// Every cached id is removed, announced or not, and all of them go to the internal
				// event.
				serverIds = cachedServers.Select(server => server.ServerId).ToList();
				lock (this.serverDictionaryLock)
				{
					foreach (var id in serverIds)
					{
						this.servers.Remove(id);
					}
				}
			}

			// Both completion events are raised after the locks are released, internal one first.
			this.OnServersRemovedInternal(serverIds);
			this.OnServersRemoved(serversToRemove);
		}


		protected virtual void OnServersAdding(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServersAdding, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServersAdded(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServersAdded, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServersAddedInternal(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServersAddedInternal, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServersRemoving(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServersRemoving, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServersRemoved(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServersRemoved, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServersRemovedInternal(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServersRemovedInternal, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServerStatusesChangedInternal(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServerStatusesChangedInternal, new ServersChangedEventArgs(ids));
		}

		protected virtual void OnServerAddressesChangedInternal(IReadOnlyList<ServerId> ids)
		{
			this.RaiseEvent(this.ServerAddressesChangedInternal, new ServersChangedEventArgs(ids));
		}


		private async Task RebuildCacheInternalAsync()
		{
			try
			{
				// Notification delivery is started before the list is fetched, so the handlers may
				// already be running while the comparison below proceeds.
				await this.serverNotificationsFacade.StartReceivingEventsAsync(
					this.remoteResultsServerAdded,
					this.remoteResultsServerRemoved,
					this.remoteResultsStatusChanged,
					this.remoteResultsAddressChanged);

				var listServerDtos = await this.serverManagementFacade.GetServersAsync(CancellationToken.None);
				Log.Debug("Got {0} servers from communication server", listServerDtos.Count());

				var newServers = new List<ListServerDto>();
				var updatedStatusServers = new List<ServerId>();
				var updatedAddressServers = new List<ServerId>();

				foreach (var listServerDto in listServerDtos)
				{
					var serverId = listServerDto.ServerIdDto.ServerId;

					CachedServer cachedServer;
					bool found;
					// Only the lookup is locked; the found CachedServer is updated outside the
					// lock.
					lock (this.serverDictionaryLock)
					{
						found = this.servers.TryGetValue(serverId, out cachedServer);
					}

					if (!found)
					{
						Log.Debug("Adding server {0} to cache", listServerDto);

						newServers.Add(listServerDto);
					}
					else
					{
						// For example, with cache {A, B} and a fetched list {B with a new status,
						// C}, B lands in updatedStatusServers, C in newServers, and A later in
						// serversToRemove.
						if (!cachedServer.Uri.Equals(listServerDto.Uri))
						{
							Log.Debug("Updating uri of server {0}", listServerDto);
							cachedServer.UpdateUri(listServerDto.Uri);
							updatedAddressServers.Add(serverId);
						}

						if (cachedServer.ServerStatusDto != listServerDto.ServerStatusDto)
						{
							Log.Debug("Updating status of server {0}", listServerDto);

							cachedServer.UpdateStatus(listServerDto.ServerStatusDto);

							// As in HandleServerStatusChanged, a server first seen connected here
							// is publicly announced with Adding then Added, right away rather than
							// batched.
							if (!cachedServer.ClientCachesStarted && listServerDto.ServerStatusDto == ServerStatusDto.Connected)
							{
								this.OnServersAdding(new[] { cachedServer.ServerId });
								this.OnServersAdded(new[] { cachedServer.ServerId });
							}

							updatedStatusServers.Add(serverId);
						}
					}
				}

				List<ServerId> serversToRemove;
				lock (this.serverDictionaryLock)
				{
					// Ids cached but absent from the fetched list; servers found only in
					// newServers are not inserted yet, so they can't appear here.
					serversToRemove = this.servers.Keys.Except(listServerDtos.Select(s => (ServerId)s.ServerIdDto.ServerId)).ToList();

					Log.Debug("Removing {0} servers from cache. Ids: {1}", serversToRemove.Count, Format.List(serversToRemove));
				}

				this.InternalAddServers(newServers);
				this.InternalRemoveServers(serversToRemove);

				// These two events are raised even when their lists are empty.
				this.OnServerStatusesChangedInternal(updatedStatusServers);
				this.OnServerAddressesChangedInternal(updatedAddressServers);
			}
			catch (CommunicationException ce)
			{
				// A communication failure during the rebuild marks the cached communication server
				// as faulted instead of propagating.
				this.CommunicationServerHasFailed();
				Log.Warn(ce);
			}
		}

		/// <summary>
		/// Applies the status received with a just-added, non-connected server and reports it
		/// through the internal status event; a missing id is only logged.
		/// </summary>
		private void HandleNewServerFaulted(ServerId serverId, ServerStatusDto currentStatus)
		{
			CachedServer newServer = null;
			lock (this.serverDictionaryLock)
			{
				this.servers.TryGetValue(serverId, out newServer);
			}

			if (newServer == null)
			{
				Log.Warn("No server with id {0} found following a server status change request.", serverId);
				return;
			}

			newServer.UpdateStatus(currentStatus);
			this.OnServerStatusesChangedInternal(new[] { serverId });
		}

		/// <summary>
		/// For example, adding [X Connected, Y Faulted] raises Adding and Added with [X],
		/// AddedInternal with [X, Y], then a status-changed event for Y.
		/// </summary>
		private void InternalAddServers(IReadOnlyList<ListServerDto> listServerDtos)
		{
			var allServersIds = listServerDtos.Select(listDto => (ServerId)listDto.ServerIdDto.ServerId).ToList();

			IReadOnlyList<ListServerDto> faultedNewServers;
			IReadOnlyList<ServerId> serverIdsToAdd;
			lock (this.addOrRemoveServersLock)
			{
				lock (this.serverDictionaryLock)
				{
					foreach (var id in allServersIds)
					{
						// Each id must be new to the cache; the check happens under the dictionary
						// lock before anything is inserted.
						Asserter.Requires(!this.servers.ContainsKey(id), "Server {0} already exists in the cache", id);
					}
				}

				// Servers that aren't Connected are stored but left out of the public Adding and
				// Added events.
				faultedNewServers = listServerDtos.Where(server => server.ServerStatusDto != ServerStatusDto.Connected).ToList();
				serverIdsToAdd = listServerDtos.Except(faultedNewServers).Select(server => (ServerId)server.ServerIdDto.ServerId).ToList();

				// Adding is raised before insertion while addOrRemoveServersLock is held, so its
				// handlers run before the servers become visible in the map.
				this.OnServersAdding(serverIdsToAdd);

				lock (this.serverDictionaryLock)
				{
					// Every given server is inserted, connected or not.
					foreach (var listServerDto in listServerDtos)
					{
						var serverIdGroupServerPair = CreateServerIdCachedServerPair(listServerDto);

						this.servers.Add(serverIdGroupServerPair);
					}
				}
			}

			// Added and AddedInternal are raised after both locks are released.
			this.OnServersAdded(serverIdsToAdd);
			this.OnServersAddedInternal(allServersIds);

			// Runs after the add events, so status-changed handlers already find each
			// non-connected server in the cache.
			foreach (var faultedNewServer in faultedNewServers)
			{
				this.HandleNewServerFaulted(faultedNewServer.ServerIdDto.ServerId, faultedNewServer.ServerStatusDto);
			}
		}

		private void InternalRemoveServers(IReadOnlyList<ServerId> allServersToRemove)
		{
			IReadOnlyList<ServerId> serversToRemove;
			lock (this.addOrRemoveServersLock)
			{
				IList<ServerId> serverIdsToRemove = new List<ServerId>();
				lock (this.serverDictionaryLock)
				{
					foreach (var serverId in allServersToRemove)
					{
						CachedServer server;
						if (!this.servers.TryGetValue(serverId, out server))
						{
							// An id that isn't cached is reported through Asserter.Fail and then
							// skipped for the public event list.
							Asserter.Fail("Tried to remove non-existing server {0} from the cache", serverId);
							continue;
						}

						if (server.ClientCachesStarted)
						{
							serverIdsToRemove.Add(server.ServerId);
						}
					}
				}

				serversToRemove = new List<ServerId>(serverIdsToRemove);

				this.OnServersRemoving(serversToRemove);

				// All given ids are removed; Remove on a missing id simply returns false.
				lock (this.serverDictionaryLock)
				{
					foreach (var id in allServersToRemove)
					{
						this.servers.Remove(id);
					}
				}
			}

			// The internal event receives every requested id, including any that were not found,
			// while the public event receives only those with ClientCachesStarted set.
			this.OnServersRemovedInternal(allServersToRemove);
			this.OnServersRemoved(serversToRemove);
		}

		private static KeyValuePair<ServerId, CachedServer> CreateServerIdCachedServerPair(ListServerDto listServerDto)
		{
			var cachedServer = new CachedServer(listServerDto);

			return new KeyValuePair<ServerId, CachedServer>(listServerDto.ServerIdDto.ServerId, cachedServer);
		}

		/// <summary>
		/// Called from the RemoteResults callback; reuses the batch add path with a single server.
		/// </summary>
		private void HandleServerAdded(ServerAddedEventArgsDto e)
		{
			Log.Info("Communication server has a new server: {0}", e.AddedServerDto);

			this.InternalAddServers(new[] { e.AddedServerDto });
		}

		private void HandleServerRemoved(ServerRemovedEventArgsDto e)
		{
			Log.Info("Communication server has removed a server: {0}", e.ServerIdDto.ServerId);

			this.InternalRemoveServers(new[] { (ServerId)e.ServerIdDto.ServerId });
		}

		private void HandleServerStatusChanged(ServerStatusChangedEventArgsDto e)
		{
			Log.Info("Server {0} has changed status on communication server: {1} => {2}", e.ServerIdDto.ServerId, e.OldServerStatusDto, e.NewServerStatusDto);

			CachedServer cachedServer;
			lock (this.serverDictionaryLock)
			{
				this.servers.TryGetValue(e.ServerIdDto.ServerId, out cachedServer);
			}

			if (cachedServer == null)
			{
				Log.Warn("No server with id {0} found following a server status change request.", e.ServerIdDto.ServerId);
				return;
			}

			// The status is updated before the announcement so Adding/Added handlers see the server
			// connected, as they see a server that is added connected.
			cachedServer.UpdateStatus(e.NewServerStatusDto);

			// A server that was stored without being connected was never publicly announced; on
			// its first Connected status it is announced here once the status is applied.
			if (!cachedServer.ClientCachesStarted && e.NewServerStatusDto == ServerStatusDto.Connected)
			{
				this.OnServersAdding(new[] { cachedServer.ServerId });
				this.OnServersAdded(new[] { cachedServer.ServerId });
			}

			// Raised for every status change, whether or not the server was publicly announced
			// above.
			this.OnServerStatusesChangedInternal(new[] { (ServerId)e.ServerIdDto.ServerId });
		}

		private void HandleServerAddressChanged(ServerAddressChangedEventArgsDto e)
		{
			Log.Info("Server {0} has changed address on communication server to {1}", e.ServerIdDto.ServerId, e.Uri);

			CachedServer cachedServer;
			lock (this.serverDictionaryLock)
			{
				this.servers.TryGetValue(e.ServerIdDto.ServerId, out cachedServer);
			}

			if (cachedServer == null)
			{
				Log.Warn("No server with id {0} found following a server address change request.", e.ServerIdDto.ServerId);
				return;
			}

			// Only the address is updated; no public event is raised, just the internal one.
			cachedServer.UpdateUri(e.Uri);
			this.OnServerAddressesChangedInternal(new[] { (ServerId)e.ServerIdDto.ServerId });
		}

		/// <summary>
		/// The delegate is passed in as a parameter, so the null check and the call use the same
		/// value even if a handler unsubscribes in between.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
		{
			if (eventHandler != null)
			{
				eventHandler(this, eventArgs);
			}
		}
	}
}

/*
 * Manages one client connection to a remote server. ConnectAsync moves the state from Disconnected
 * or Faulted to Connecting, gets contact data and a session through the injected services, and
 * then starts a background loop that runs the session and reconnects after it faults.
 * DisconnectAsync cancels that loop and waits for it to finish. Every state change goes through
 * UpdateConnectionState, which raises StateChanged and may send telemetry, but only when the state
 * really differs. The current session, the connection state and the user SID each have their own
 * lock, because the monitor loop and outside callers reach them from different threads.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.Remoting.Common;
using CA.Core.Telemetering;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TelemetryCategory = CA.Core.Telemetering.TelemetryCategory;
using TelemetryProperty = CA.Core.Telemetering.TelemetryProperty;
using TelemetryProperties = CA.Core.Telemetering.TelemetryProperties;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Servers.Private.Legacy
{
	internal class RemoteServerConnection : IRemoteServerConnection
	{
		/// <summary>
		/// Used only when no media port is configured and the session is TCP: for example, a
		/// ChosenPort of 5000 gives a streaming port of 4998.
		/// </summary>
		private const int StreamingPortOffsetTcp = -2;

		/// <summary>
		/// Pause between failed reconnect attempts. It is awaited with the connection token, so a
		/// disconnect cuts the wait short.
		/// </summary>
		private static readonly TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(10);

		private readonly ISessionInitializerService sessionInitializerService;
		private readonly IServerContactDataFactory serverContactDataFactory;
		private readonly ITelemetryConfigurationService telemetryConfigurationService;

		/// <summary>
		/// Replaced as a whole by UpdateCredentials. ConnectInternalAsync reads it on every
		/// attempt, so new credentials take effect on the next reconnect.
		/// </summary>
		private ServerConnectData serverConnectData;
		private ISession currentSession;
		/// <summary>
		/// Created only after the first connect succeeds. DisconnectAsync cancels it to stop
		/// MonitorSessionAsync and any reconnect loop inside it.
		/// </summary>
		private CancellationTokenSource connectionCts;
		private Task monitorSessionTask;
		private string userSid;

		private readonly object syncConnectionState = new object();
		private readonly object syncCurrentSession = new object();
		private readonly object userSidLock = new object();

		private readonly ILog log = Log.Create();

		private ServerConnectionState connectionState = ServerConnectionState.Disconnected;
		/// <summary>
		/// Created once per instance and handed to each RunSessionAsync call. This class itself
		/// only passes it on.
		/// </summary>
		private CancellationTokenSource remoteConnectionCts = new CancellationTokenSource();

		public RemoteServerConnection(
			ISessionInitializerService sessionInitializerService,
			IServerContactDataFactory serverContactDataFactory,
			ServerConnectData serverConnectData,
			ITelemetryConfigurationService telemetryConfigurationService
			)
		{
			this.sessionInitializerService = sessionInitializerService;
			this.serverContactDataFactory = serverContactDataFactory;
			this.serverConnectData = serverConnectData;
			this.telemetryConfigurationService = telemetryConfigurationService;

			// Starts as the expected id and is overwritten by the id that each new session
			// reports.
			ServerId = serverConnectData.ExpectedServerId;
		}

		public event EventHandler<ServerConnectionStateChangedEventArgs> StateChanged;

		public ServerId ServerId { get; private set; }

		public string Address => serverConnectData.Address;

		public RemoteUri RemoteUri
		{
			get
			{
				lock (syncCurrentSession)
				{
					// Valid only after a connect has set currentSession, which is null until then.
					return currentSession.RemoteUri;
				}
			}
		}

		public IPAddress IPAddress { get; private set; }

		public int? Port => serverConnectData.Port;

		public int ServerStreamingPort
		{
			get
			{
				// An explicit media port wins. Otherwise the port comes from the session's chosen
				// port, and only TCP applies the offset.
				if (serverConnectData.MediaPort != null)
				{
					return serverConnectData.MediaPort.Value;
				}
				var port = ChosenPort;
				if (CommunicationType == CommunicationType.Tcp)
				{
					port += StreamingPortOffsetTcp;
				}
				return port;
			}
		}

		public string ServerName { get; private set; }

		public TimeSpan ServerUtcTimeDifference { get; private set; }

		public string UserSid
		{
			get
			{
				lock (userSidLock)
				{
					return userSid;
				}
			}
			private set
			{
				lock (userSidLock)
				{
					userSid = value;
				}
			}
		}

		/// <summary>
		/// This and the next two properties are copied from each new session, so they can change
		/// after a reconnect.
		/// </summary>
		public WindowsClientApi.Common.Remoting.CommunicationType CommunicationType { get; private set; }

		public int ChosenPort { get; private set; }

		public IReadOnlyList<ValueTuple<WindowsClientApi.Common.Remoting.CommunicationType, int>> FailedConnectionAttempts { get; private set; }

		public ServerConnectionState ConnectionState
		{
			get
			{
				lock (syncConnectionState)
				{
					return connectionState;
				}
			}

			private set
			{
				lock (syncConnectionState)
				{
					connectionState = value;
				}
			}
		}

		public InventoryId InventoryId => serverConnectData.InventoryId;

		public bool IsRemoteAccessV2Server => serverConnectData.IsRemoteAccessV2Server;

		public void UpdateCredentials(ServerConnectData newServerConnectData)
		{
			// Only the credentials may change: address, port and server id must match the current
			// data, or Asserter stops the call.
			Asserter.Requires(serverConnectData.Address == newServerConnectData.Address, "Expected: {0}, Actual: {1}", serverConnectData.Address, newServerConnectData.Address);
			Asserter.Requires(serverConnectData.Port == newServerConnectData.Port, "Expected: {0}, Actual: {1}", serverConnectData.Port, newServerConnectData.Port);
			Asserter.Requires(this.ServerId == newServerConnectData.ExpectedServerId, "Expected: {0}, Actual: {1}", this.ServerId, newServerConnectData.ExpectedServerId);
			serverConnectData = serverConnectData.WithCredentials(newServerConnectData.Credentials);
		}

		public async Task ConnectAsync(CancellationToken ct)
		{
			//Only connect for certain Connection Status
			Asserter.Requires(ConnectionState == ServerConnectionState.Disconnected || ConnectionState == ServerConnectionState.Faulted, "Actual: {0}", ConnectionState);
			// Set before the thread-pool work starts, so observers see Connecting while
			// ConnectInternalAsync runs.
			UpdateConnectionState(ServerConnectionState.Connecting);
			await Task.Run(async () =>
			{
				try
				{
					await ConnectInternalAsync(ct);
				}
				catch (CommunicationProtocolMismatchException e)
				{
					// A protocol mismatch carries the server's file and protocol versions into the
					// event args, while other non-fatal errors fault without them. Both rethrow,
					// so the caller's await fails.
					UpdateConnectionState(ServerConnectionState.Faulted, e.ServerFileVersion, e.ServerProtocolVersion);
					throw;
				}
				catch (Exception e) when (e.IsNotFatal())
				{
					UpdateConnectionState(ServerConnectionState.Faulted);
					throw;
				}

				// Monitoring starts only after a session exists, so MonitorSessionAsync never
				// reads a null currentSession. The task is kept so that DisconnectAsync can await
				// it.
				connectionCts = new CancellationTokenSource();
				monitorSessionTask = MonitorSessionAsync(connectionCts.Token);
				monitorSessionTask.CrashOnFaulted();
			});
		}

		public async Task DisconnectAsync()
		{
			log.Info($"Disconnecting {ServerId}, {Address}");
			// Allowed from Connecting, Connected, Reconnecting or Faulted.
			Asserter.Requires(ConnectionState != ServerConnectionState.Disconnected && ConnectionState != ServerConnectionState.Disconnecting, "Actual: {0}", ConnectionState);

			UpdateConnectionState(ServerConnectionState.Disconnecting);
			//Cancel token first, then wait for Monitor task to stop
			await Task.Run(() =>
			{
				// connectionCts is null if no connect has succeeded, hence the null-conditional
				// call.
				connectionCts?.Cancel();
			});
			try
			{
				// The monitor ends by throwing OperationCanceledException once cancelled (a
				// cancelled Task.Delay throws TaskCanceledException, which derives from it), so
				// that exception is swallowed before the state is marked Disconnected.
				await (monitorSessionTask ?? Task.CompletedTask);
			}
			catch (OperationCanceledException)
			{

			}
			UpdateConnectionState(ServerConnectionState.Disconnected);
		}

		protected virtual void OnStateChanged(ServerConnectionStateChangedEventArgs e)
		{
			RaiseEvent(StateChanged, e);
			TrackStateChanged(e);
		}

		/// <summary>
		/// Reads the communication type under the session lock, then compares and sets the state
		/// under the state lock. The event is raised after the lock is released. A repeated state
		/// raises nothing: ReconnectAsync sets Reconnecting on every attempt, but only the first
		/// attempt produces an event.
		/// </summary>
		private void UpdateConnectionState(ServerConnectionState newConnectionState, Version serverFileVersion = null, Version serverProtocolVersion = null)
		{
			ServerConnectionStateChangedEventArgs args = null;
			CommunicationType communicationType;
			lock (syncCurrentSession)
			{
				communicationType = currentSession?.CommunicationType ?? CommunicationType.Unknown;
			}
			lock (syncConnectionState)
			{
				if (ConnectionState != newConnectionState)
				{
					// The old state is read before the assignment, so the args carry both the old
					// and the new state.
					args = new ServerConnectionStateChangedEventArgs(ServerId, ConnectionState, newConnectionState, communicationType, serverFileVersion, serverProtocolVersion);
					ConnectionState = newConnectionState;
				}
			}
			if (args != null)
			{
				log.Debug("ConnectionState changed: {0}", args);
				OnStateChanged(args);
			}
		}

		/// <summary>
		/// Each pass runs the current session until it returns. After a SessionFaultedException it
		/// reconnects, which replaces currentSession, and the next pass runs the new session. A
		/// protocol mismatch or an initialization failure while reconnecting marks the connection
		/// Faulted and ends the loop normally. Any other exception ends the task.
		/// </summary>
		private async Task MonitorSessionAsync(CancellationToken ct)
		{
			while (!ct.IsCancellationRequested)
			{
				var isSessionFaulted = false;
				ISession session;
				lock (syncCurrentSession)
				{
					// Taken under the lock because ConnectInternalAsync replaces currentSession
					// during reconnects.
					session = currentSession;
				}
				try
				{
					log.Debug("Start monitoring session");
					await session.RunSessionAsync(remoteConnectionCts, ct);
				}
				catch (SessionFaultedException e)
				{
					isSessionFaulted = true;
					log.Warn(e.Message);
				}
				if (isSessionFaulted)
				{
					try
					{
						await ReconnectAsync(ct);
					}
					catch (CommunicationProtocolMismatchException e)
					{
						log.Warn(e.Message);
						UpdateConnectionState(ServerConnectionState.Faulted, e.ServerFileVersion, e.ServerProtocolVersion);
						return;
					}
					catch (SessionInitializationException e)
					{
						log.Warn(e.Message);
						UpdateConnectionState(ServerConnectionState.Faulted);
						return;
					}
				}
			}
			// Makes a cancelled monitor end as cancelled, not completed. DisconnectAsync expects
			// this.
			ct.ThrowIfCancellationRequested();
		}

		/// <summary>
		/// Retries until it succeeds or is cancelled. ObjectDisposedException and
		/// CommunicationException lead to another attempt after ReconnectionDelay, and any other
		/// exception propagates to MonitorSessionAsync.
		/// </summary>
		private async Task ReconnectAsync(CancellationToken ct)
		{
			while (true)
			{
				ct.ThrowIfCancellationRequested();
				UpdateConnectionState(ServerConnectionState.Reconnecting);
				try
				{
					log.Info("Reconnecting to {0}", ServerId);
					await ConnectInternalAsync(ct, true);
					log.Info("Reconnected to {0}", ServerId);
					break;
				}
				catch(ObjectDisposedException e)
				{
					//could not get channel to service - Username and Password might be incorrect
					log.Warn($"Could not reconnect. {e}");
				}
				catch (System.ServiceModel.CommunicationException e)
				{
					//not able to reconnect because no connection to server, network problems, etc.
					//just log a warning and try again
					log.Warn(e.Message);
				}

				log.Info("Delay Reconnect check for {0}", ReconnectionDelay);
				await Task.Delay(ReconnectionDelay, ct);
			}
		}

		private async Task ConnectInternalAsync(CancellationToken ct, bool isReconnect = false)
		{
            ct.ThrowIfCancellationRequested();
			// A credentials object whose user name and password are both empty is rejected, while
			// null credentials pass through unchecked.
			var serverContactData = await serverContactDataFactory.GetServerContactDataAsync(serverConnectData, ct);
			if (!ReferenceEquals(serverContactData.Credentials, null) && string.IsNullOrEmpty(serverContactData.Credentials.UserName) &&
				string.IsNullOrEmpty(serverContactData.Credentials.Password))
			{
				//Nothing entered by user to log in to server
				throw new CredentialsMissingException("No username or password entered");
			}
			// Set before the session attempt, so it reflects the latest contact data even if that
			// attempt fails.
			IPAddress = serverContactData.IPAddress;
			// Cancellation from either session call is rethrown as a new
			// OperationCanceledException tied to ct.
			try
			{
				ISession newSession;

				if (isReconnect)
				{
					newSession = await sessionInitializerService.ReconnectAsync(serverContactData, ServerId, ct);
				}
				else
				{
					newSession = await sessionInitializerService.ConnectAsync(serverContactData, ServerId, ct);
				}

				// Session details are copied before currentSession is published and Connected is
				// raised, so StateChanged handlers already see the new values.
				ServerId = newSession.ServerId;
				ServerName = newSession.ServerName;
				ServerUtcTimeDifference = newSession.ServerUtcTimeSpanDifference;
				UserSid = newSession.UserSid;
				CommunicationType = newSession.CommunicationType;
				ChosenPort = newSession.Port;
				FailedConnectionAttempts = newSession.FailedConnectionAttempts;

				lock (syncCurrentSession)
				{
					currentSession = newSession;
				}
				// Must follow the assignment above, because UpdateConnectionState reads the
				// communication type from currentSession.
				UpdateConnectionState(ServerConnectionState.Connected);
			}
			catch (OperationCanceledException)
			{
				//OCE occuring in the sync methods here, need to wrap them as async
				throw new OperationCanceledException(ct);
			}
		}

		/// <summary>
		/// The null-conditional call makes having no subscribers harmless. Handlers run
		/// synchronously on the thread that changed the state.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
		{
			eventHandler?.Invoke(this, eventArgs);
		}

		private void TrackStateChanged(ServerConnectionStateChangedEventArgs e)
		{
			// Nothing is recorded unless anonymous data sharing is allowed.
			if (!telemetryConfigurationService.CanShareAnonymousData)
			{
				return;
			}
			var telemetryProperties = new TelemetryProperties()
			{
				[TelemetryProperty.ServerId] = e.ServerId.ToString(),
				[TelemetryProperty.CommunicationType] = ToCommunicationTypeString(e.CommunicationType)
			};

			// Only Connected, Disconnected, Faulted and Reconnecting produce an event. Connecting
			// and Disconnecting record nothing.
			switch (e.NewConnectionState)
			{
				case ServerConnectionState.Connected:
					{
						Telemetry.Event(TelemetryCategory.Connection, "ServerConnected", telemetryProperties);
						break;
					}
				case ServerConnectionState.Disconnected:
					{
						Telemetry.Event(TelemetryCategory.Connection, "ServerDisconnected", telemetryProperties);
						break;
					}
				case ServerConnectionState.Faulted:
					{
						Telemetry.Event(TelemetryCategory.Connection, "ServerConnectionFailed", telemetryProperties);
						break;
					}
				case ServerConnectionState.Reconnecting:
					{
						Telemetry.Event(TelemetryCategory.Connection, "ServerReconnecting", telemetryProperties);
						break;
					}
				case ServerConnectionState.Connecting:
				case ServerConnectionState.Disconnecting:
				default:
					return;
			}
		}

		/// <summary>
		/// Maps the four known types to lowercase tags. Any other value throws the exception that
		/// Asserter.FailException returns.
		/// </summary>
		private static string ToCommunicationTypeString(WindowsClientApi.Common.Remoting.CommunicationType communicationType)
		{
			switch (communicationType)
			{
				case WindowsClientApi.Common.Remoting.CommunicationType.Http:
					return "http";
				case WindowsClientApi.Common.Remoting.CommunicationType.Tcp:
					return "tcp";
				case WindowsClientApi.Common.Remoting.CommunicationType.Unknown:
					return "unknown";
				case WindowsClientApi.Common.Remoting.CommunicationType.TcpViaApiGateway:
					return "tcpViaApiGateway";
				default:
					throw Asserter.FailException("Unknown communication type: {0}", communicationType);
			}
		}
	}
}

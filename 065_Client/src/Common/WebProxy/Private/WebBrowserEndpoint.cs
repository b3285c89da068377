/*
 * Bridges a local browser to a remote web proxy: TryOpen starts a listener for browser TCP
 * connections, and each accepted connection runs its own life cycle. That life cycle reads browser
 * requests, forwards them through the web proxy facade, and writes server responses back through a
 * callback. The first request on a connection must carry Basic credentials whose password is this
 * endpoint's AuthorizationKey, unless it is a websocket upgrade. That first request opens the
 * server-side connection, and later requests are only queued on it. A CancellationTokenSource per
 * connection is shared by the read loop and the response callback, so either side can stop the
 * other.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.Extensions.System;
using CA.Core.Remoting;
using CA.Core.Telemetering;
using CA.Core.Telemetering.ExceptionStatistics;
using CA.Core.Time;
using CA.Core.WebProxy;
using CA.Core.WebProxy.ProxyEndpointListener;
using CA.Core.WebProxy.TcpConnection;
using Client.Properties;
using WindowsClientApi.Services.WebProxy;

namespace Client.Common.WebProxy.Private
{
	internal class WebBrowserEndpoint : IProxyEndpoint
	{
		private const string UpgradeHeader = "Upgrade";
		private const string UpgradeHeaderValue = "websocket";
		private const string ExceptionStatisticsGroupId = "WebBrowserEndpoint";
		private readonly IWebProxyFacade webProxyFacade;
		private readonly IServerInformationService serverInformationService;
		private readonly IClientCertificateService clientCertificateService;
		private readonly IProxyEndpointConnectionHandler connectionHandler;
		private readonly IWebProxyHeaderService webProxyHeaderService;
		private readonly IExceptionStatisticsService exceptionStatisticsService;
		private readonly IWebProxyRequestValidationService webProxyRequestValidationService;
		private readonly IWebBrowserEndpointHostNameProvider endpointHostNameProvider;
		private readonly IWebErrorPageService webErrorPageService;
		private readonly Func<byte[], bool, IWebProxyMessage> webProxyMessageProvider;
		private readonly ServerId serverId;
		private readonly string? discoveryId;
		private readonly int? deviceId;
		private readonly Uri uri;
		private readonly string? componentId;
		/// <summary>
		/// Shared by every endpoint instance, so the count and the warning threshold of 20 in
		/// RunConnectionLifeCycleAsync cover all browser connections in the process; it is changed
		/// only through Interlocked.
		/// </summary>
		private static int activeConnectionCount;

		public WebBrowserEndpoint(IWebProxyFacade webProxyFacade, IServerInformationService serverInformationService,
			IClientCertificateService clientCertificateService, IProxyEndpointConnectionHandler connectionHandler,
			IWebProxyHeaderService webProxyHeaderService, IExceptionStatisticsService exceptionStatisticsService,
			IWebProxyRequestValidationService webProxyRequestValidationService, IWebBrowserEndpointHostNameProvider webBrowserEndpointHostNameProvider,
			IWebErrorPageService webErrorPageService,
			Func<byte[], bool, IWebProxyMessage> webProxyMessageProvider, WebBrowserEndpointConfig config)
		{
			this.webProxyFacade = webProxyFacade;
			this.serverInformationService = serverInformationService;
			this.clientCertificateService = clientCertificateService;
			this.connectionHandler = connectionHandler;
			this.webProxyHeaderService = webProxyHeaderService;
			this.exceptionStatisticsService = exceptionStatisticsService;
			this.webProxyRequestValidationService = webProxyRequestValidationService;
			this.endpointHostNameProvider = webBrowserEndpointHostNameProvider;
			this.webErrorPageService = webErrorPageService;
			this.webProxyMessageProvider = webProxyMessageProvider;
			this.serverId = config.ServerId;
			this.deviceId = config.DeviceId;
			this.discoveryId = config.DiscoveryId;
			this.uri = config.Uri;
			this.componentId = config.ComponentId;
		}

		public Guid Id { get; } = Guid.NewGuid();
		/// <summary>
		/// Fresh per endpoint; the browser must present it as the password part of a Basic header
		/// with an empty user name, as checked in IsAuthorized.
		/// </summary>
		public Guid AuthorizationKey { get; } = Guid.NewGuid();
		public string Address => connectionHandler.Address;

		public bool TryOpen(int portNumber)
		{
			// Without the self-signed certificate no listener is started and nothing is
			// subscribed, so a failed TryOpen leaves no handlers attached.
			var certificate = clientCertificateService.GetSelfSignedCertificate();
			if (certificate == null)
			{
				return false;
			}

			// Subscribed before opening so that no connection accepted during TryOpen is missed;
			// this is undone right below if opening fails.
			connectionHandler.ConnectionOpened += OnConnectionOpened;

			if (!connectionHandler.TryOpen(Id, certificate, endpointHostNameProvider.HostName, portNumber))
			{
				connectionHandler.ConnectionOpened -= OnConnectionOpened;
				return false;
			}

			// Subscribed only after a successful open, matching the unsubscribes at the end of
			// CloseAsync.
			serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
			exceptionStatisticsService.AddGroup(TelemetryCategory.WebProxyService, ExceptionStatisticsGroupId, new List<Type>());
			return true;
		}

		public async Task CloseAsync()
		{
			try
			{
				// Only the server and this endpoint's Id are set and the last value is left at its
				// default, so the message names the endpoint rather than one browser connection.
				var closeConnectionDto =
					new WebProxyConnectionDto(serverId, Id, default);
				await webProxyFacade.CloseConnectionsForEndpointAsync(closeConnectionDto);
			}
			catch (CommunicationException e)
			{
				Log.Debug($"Failed to send Close Connection to server. '{e}'");
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"Failed to send Close Connection to server. '{e}'");
			}

			// Runs whether or not the server could be told, because both catches above only log;
			// the local listener is closed in every non-fatal case.
			await connectionHandler.CloseAsync();
			connectionHandler.ConnectionOpened -= OnConnectionOpened;
			serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
		}

		private void OnConnectionOpened(object? sender, ConnectionOpenedEventArgs e)
		{
			// Each accepted connection gets its own life cycle task, which is not awaited here but
			// handed to CrashOnFaulted.
			RunConnectionLifeCycleAsync(e.Connection).CrashOnFaulted();
		}

		private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
		{
			// Any state change of this endpoint's server, not only a disconnect, drops every
			// browser connection; events for other servers are ignored.
			if (e.ServerId == serverId)
			{
				Log.Warn($"Closing all browser connections due to server connection state change ({e.NewConnectionState})");
				connectionHandler.CloseAllConnections();
			}
		}

		private async Task RunConnectionLifeCycleAsync(ITcpConnection tcpConnection)
		{
			// Incremented here and decremented in the finally below, so the count stays balanced
			// even if the life cycle throws; going above 20 only logs a warning and refuses
			// nothing.
			int currentCount = Interlocked.Increment(ref activeConnectionCount);
			Log.Debug($"WebProxy connection opened {tcpConnection.ProxyConnectionId} (active: {currentCount})");
			if (currentCount > 20)
			{
				Log.Warn($"High WebProxy connection concurrency: {currentCount} active connections (opened {tcpConnection.ProxyConnectionId})");
			}

			try
			{
				var cts = new CancellationTokenSource();
				var requestDto = GetWebProxyRequestDto(tcpConnection, cts);
				var resultCallback =
					new RemoteResults<WebProxyResponse>(data => { RelayResponse(data?.Data, tcpConnection, cts); });
				// Returns once the read loop stops; the empty close request is sent before the
				// browser connection is closed.
				await RelayBrowserRequestAsync(requestDto, tcpConnection, cts, resultCallback);
				await SendCloseRequestAsync(requestDto);
				await Task.Run(() => { connectionHandler.CloseConnection(tcpConnection); });
			}
			finally
			{
				currentCount = Interlocked.Decrement(ref activeConnectionCount);
				Log.Debug($"WebProxy connection closed {tcpConnection.ProxyConnectionId} (active: {currentCount})");
			}
		}

		private async Task RelayBrowserRequestAsync(WebProxyRequestDto requestDto, ITcpConnection tcpConnection, CancellationTokenSource cts, RemoteResults<WebProxyResponse> responseCallback)
		{
			var connectionOpened = false;
			// Each pass reads one browser message. Only the first pass opens the server
			// connection, and later passes send on it. Every catch leaves the loop except a socket
			// timeout without cancellation.
			while (tcpConnection.Connected)
			{
				try
				{
					// This will keep reading from the connection until a msg has been read.
					var requestBytes = await tcpConnection.ReadAsync();
					// A rejection that surfaces as InvalidWebProxyRequestException is answered
					// with an error page and ends the loop.
					webProxyRequestValidationService.ValidateRequest(requestBytes);
					var requestMsg = webProxyMessageProvider(requestBytes, true);
					if (!connectionOpened)
					{
						// The first request to the device must be authenticated, otherwise the Ip-camera connection will be lost.
						if (!InitializeConnection(tcpConnection, requestMsg, cts))
						{
							break;
						}

						// The endpoint's own authorization header is stripped before forwarding,
						// so the key is not passed on to the server.
						requestMsg.RemoveHeader(webProxyHeaderService.AuthorizationHeader);
						// requestDto is reassigned, so the catch blocks and later passes use the
						// latest request bytes.
						requestDto = requestDto.With(requestBytes: requestMsg.GetByteArray());

						Log.Debug($"Opening connection with {requestDto.RequestBytes.Length} request bytes {tcpConnection.ProxyConnectionId}");
						// Not awaited: the loop keeps reading while the open is in flight, and the
						// helper logs and counts its own non-fatal failures.
						OpenConnectionAndLogExceptionsAsync(requestDto, responseCallback).CrashOnFaulted();

						// Opening new connection only the first time.
						connectionOpened = true;
					}
					else
					{
						// Not doing api-authentication if web browser has already been authenticated.
						requestMsg.RemoveHeader(webProxyHeaderService.AuthorizationHeader);
						requestDto = requestDto.With(requestBytes: requestMsg.GetByteArray());

						Log.Debug($"Queueing {requestDto.RequestBytes.Length} request bytes from browser to server {tcpConnection.ProxyConnectionId}");
						await SendRequestAsync(requestDto);
					}
				}
				catch (InvalidWebProxyRequestException ex)
				{
					Log.Debug($"Invalid read from Tcp connection, {tcpConnection.ProxyConnectionId}. {ex}");
					var resultCallback =
						new RemoteResults<WebProxyResponse>(r => { RelayResponse(r?.Data, tcpConnection, cts); });
					// Sends the error page and then a null post; a null response reaching
					// RelayResponse cancels the token and closes the browser connection.
					PostErrorResponseAndClose(resultCallback, ex.WebProxyRequestErrorCode, requestDto.ConnectionId);
					break;
				}
				catch (ReadTcpConnectionException ex)
				{
					// The connection is no longer valid and should not be read from any more.
					// The endpoint will clean up asynchronously.
					Log.Debug($"Stopped reading from Tcp connection, {tcpConnection.ProxyConnectionId}. {ex}");
					break;
				}
				catch (System.IO.IOException ex) when (ex.InnerException is System.Net.Sockets.SocketException se)
				{
					// A timeout after cancellation means the connection was ended from the
					// response side, so the loop stops. A timeout without cancellation matches
					// neither branch, and the loop reads again. Other socket errors are counted in
					// statistics.
					if (se.SocketErrorCode == System.Net.Sockets.SocketError.TimedOut && cts.IsCancellationRequested)
					{
						Log.Debug($"Browser connection timed out {tcpConnection.ProxyConnectionId}");
						break;
					}
					else if (se.SocketErrorCode != System.Net.Sockets.SocketError.TimedOut)
					{
						Log.Warn($"A SocketException occurred while relaying browser request {tcpConnection.ProxyConnectionId}: {se.ErrorCode}, {se.Message}");
						exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, se);

						break;
					}
				}
				catch (Exception e) when (e.IsNotFatal())
				{
					// A disposed stream wrapped in another exception is treated as ordinary
					// shutdown: it is logged at debug level and not counted.
					if (e.InnerException is ObjectDisposedException)
					{
						Log.Debug($"Tried to read from disposed browser stream {tcpConnection.ProxyConnectionId}");
						break;
					}

					Log.Warn($"An error occurred while relaying browser request ({tcpConnection.ProxyConnectionId}): {e}");
					exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, e);

					break;
				}
			}
		}

		private async Task OpenConnectionAndLogExceptionsAsync(WebProxyRequestDto requestDto, RemoteResults<WebProxyResponse> responseCallback)
		{
			try
			{
				// Failures are logged and counted here because the caller does not await this
				// task.
				await webProxyFacade.OpenConnectionAsync(requestDto, responseCallback);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"An error occurred while opening proxy connection: {e}");
				exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, e);
			}
		}

		private async Task SendRequestAsync(WebProxyRequestDto requestDto)
		{
			try
			{
				await webProxyFacade.SendRequestAsync(requestDto);
			}
			catch (OperationCanceledException)
			{
				// Cancellation is treated as normal shutdown and is not counted.
				Log.Debug("Cancelled request to web proxy facade.");
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"An error occurred while relaying browser request: {e}");
				exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, e);
			}
		}

		/// <summary>
		/// Send close request to proxy facade and server. Since a close request is sent the facade the facade can send the close request to the device,
		/// if no connection has been opened on server.
		/// </summary>
		/// <param name="requestDto">Request that is sent with empty bytes.</param>
		private async Task SendCloseRequestAsync(WebProxyRequestDto requestDto)
		{
			try
			{
				// An empty byte array is the close signal; all other fields of the last request
				// are kept unchanged.
				var request = requestDto.With(requestBytes: Array.Empty<byte>());
				await SendRequestAsync(request);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"An error occurred while sending server close request: {e}");
				exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, e);
			}
		}
		
		private void RelayResponse(byte[]? response, ITcpConnection tcpConnection, CancellationTokenSource cts)
		{
			// A null response cancels the token and closes the browser connection, and the
			// cancellation check below then returns before any write. Once the token is cancelled,
			// every later response is dropped too.
			if (response == null)
			{
				cts.Cancel();
				connectionHandler.CloseConnection(tcpConnection);
			}

			if (cts.IsCancellationRequested)
			{
				return;
			}

			// Write to browser socket is only successful if no exceptions occurred.
			var relayedSuccessfully = false;

			try
			{
				Log.Trace($"Relaying {response?.Length} response bytes from server to browser {tcpConnection.ProxyConnectionId}");
				tcpConnection.Write(response!);
				relayedSuccessfully = true;
			}
			catch (ObjectDisposedException)
			{
				Log.Debug($"Tried to write to disposed browser stream {tcpConnection.ProxyConnectionId}");
			}
			catch (System.IO.IOException ex) when (ex.InnerException is System.Net.Sockets.SocketException se)
			{
				// Aborted connections are routine and are only logged; other socket errors are
				// also counted.
				if (se.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionAborted)
				{
					Log.Debug($"Failed writing to browser stream {tcpConnection.ProxyConnectionId}: ({se.ErrorCode} {se.SocketErrorCode}) {se}");
				}
				else
				{
					Log.Warn($"Failed writing to browser stream {tcpConnection.ProxyConnectionId}: ({se.ErrorCode} {se.SocketErrorCode}) {se}");
					exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, se);
				}
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn($"Failed writing to browser stream {tcpConnection.ProxyConnectionId}: {ex}");
				exceptionStatisticsService.AddException(ExceptionStatisticsGroupId, ex);
			}
			finally
			{
				if (!relayedSuccessfully)
				{
					cts.Cancel();
					connectionHandler.CloseConnection(tcpConnection);
				}
			}
		}

		private WebProxyRequestDto GetWebProxyRequestDto(ITcpConnection tcpConnection, CancellationTokenSource cancellationTokenSource)
		{
			// The connection id from the browser's ProxyConnectionId ties the DTO to this one
			// browser connection; the other values come from the endpoint's config.
			return new WebProxyRequestDto(serverId, Id, tcpConnection.ProxyConnectionId.ConnectionId, deviceId, discoveryId,
				uri, componentId);
		}

		private bool InitializeConnection(ITcpConnection browserConnection, IWebProxyMessage requestMsg, CancellationTokenSource cts)
		{
			// Both checks short-circuit, so a missing header gives false without calling the next
			// part.
			var hasAuthorization = requestMsg.TryGetHeaderValue(webProxyHeaderService.AuthorizationHeader,
				out string authorizationHeaderValue) && IsAuthorized(authorizationHeaderValue);

			var isWebsocket = requestMsg.TryGetHeaderValue(UpgradeHeader, out string upgradeHeaderValue) &&
							  upgradeHeaderValue == UpgradeHeaderValue;
			// Valid credentials or a websocket upgrade (header value exactly "websocket",
			// case-sensitive) lets the first request through. The 401 is written while the token
			// is still uncancelled, so RelayResponse does send it; the caller then breaks out of
			// the loop.
			if (!hasAuthorization && !isWebsocket)
			{
				// Don't write request, since the request is not authenticated.
				RelayResponse(
					System.Text.Encoding.ASCII.GetBytes($"HTTP/1.1 401 Unauthorized\r\nDate: {DateTime.Now}\r\n\r\n"),
					browserConnection, cts);
				Log.Debug($"Connection initialization failed: unauthorized {browserConnection.ProxyConnectionId}");
				return false;
			}

			return true;
		}

		private bool IsAuthorized(string authorizationHeaderValue)
		{
			// Example: a header "Basic x" where x decodes to ":<guid>" gives an empty user name
			// and a key part, and it passes only if that key parses as a GUID equal to
			// AuthorizationKey. Any scheme other than exactly "Basic" fails at once. Invalid
			// base64 throws FormatException, which ends the read loop through its general catch.
			if (authorizationHeaderValue.Split(' ').FirstOrDefault() != "Basic")
			{
				return false;
			}

			var userNameAndPassword =
				Convert.FromBase64String(authorizationHeaderValue.Split(' ').LastOrDefault() ?? "");
			var credentials = System.Text.Encoding.ASCII.GetString(userNameAndPassword);
			var userName = credentials.Split(':').FirstOrDefault();
			var userAuthorizationKey = credentials.Split(':').LastOrDefault();
			return string.IsNullOrEmpty(userName) && Guid.TryParse(userAuthorizationKey, out var guid) &&
				AuthorizationKey == guid;
		}

		private void PostErrorResponseAndClose(IResults<WebProxyResponse> resultCallback,
			WebProxyRequestErrorCode errorCode, Guid connectionId)
		{
			try
			{
				// When the error code has no description, its enum name is shown instead.
				resultCallback.Post(new WebProxyResponse(webErrorPageService.GenerateErrorResponse(
					Resources.WebErrorPage_GenericHeader, Resources.WebErrorPage_InternalErrorMessage,
					errorCode.GetDescription() ?? errorCode.ToString())));
				resultCallback.Post(null);
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"Exception occurred while posting error response {connectionId}: {e}");
			}
		}
	}
}

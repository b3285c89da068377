/*
 * Bridges callers to a remote websocket service whose wss address comes from the injected
 * HttpClient's base address. One path uploads a Stream as binary messages and then half-closes.
 * The other opens the remote socket, optionally signals the front-end socket, then relays frames
 * one way or both ways according to the streaming mode. Both connect through the shared HttpClient
 * with the caller's Authorization header. Both report cancellation as a 200 response, and log and
 * rethrow other failures.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using Lannetor.Component.Clients.Aam.Enums;
using Lannetor.Component.Clients.Exceptions;
using Microsoft.Extensions.Logging;
// ReSharper disable AccessToDisposedClosure
// ReSharper disable MethodSupportsCancellation


namespace Lannetor.Component.Clients.Aam;

public sealed class AamClient : BaseClient, IAamClient
{
    private readonly ILogger<AamClient> logger;

    /// <summary>
    /// Chunk size for stream reads and socket receives; a 10000-byte incoming message is relayed as
    /// separate messages of at most 4096 bytes, such as 4096, 4096 and 1808.
    /// </summary>
    private const int DefaultBufferSize = 4096;

    public AamClient(HttpClient client, ILogger<AamClient> logger) : base(client)
    {
        this.logger = logger;
    }

    private string WebSocketBaseUri => $"wss://{client.BaseAddress!.Host}:{client.BaseAddress.Port}{client.BaseAddress.AbsolutePath}";

    /// <summary>
    /// Uploads the stream, then closes only the sending half, so 200 is returned without waiting
    /// for the peer's close; a malformed auth header makes Parse throw into the general catch.
    /// </summary>
    public async Task<HttpResponseMessage> SendRequestAsync(string endpoint, string authHeader, CancellationToken ct, Stream body)
    {
        try
        {
            // Establish the websocket connection
            using ClientWebSocket edgeProWebSocket = new();
            edgeProWebSocket.Options.SetRequestHeader("Authorization", AuthenticationHeaderValue.Parse(authHeader).ToString());

            await edgeProWebSocket.ConnectAsync(new Uri(WebSocketBaseUri + endpoint), client, ct);

            await ReadToSocketAsync(body, edgeProWebSocket, ct);

            await edgeProWebSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, ct);

            return new HttpResponseMessage(HttpStatusCode.OK);
        }
        catch (TaskCanceledException)
        {
            // Cancellation during connect, read or send counts as a normal end of the upload.
            logger.LogInformation("Stream was cancelled.");
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
        catch (Exception)
        {
            logger.LogError("Error when sending websocket data to {Endpoint}", endpoint);
            throw;
        }
    }

    /// <summary>
    /// SEND relays front end to remote, RECV relays remote to front end, and SEND_RECV does both at
    /// once, each until its loop ends.
    /// </summary>
    public async Task<HttpResponseMessage> SendRequestAsync(string endpoint,
                                                            string authHeader,
                                                            WebSocket frontEndWebSocket,
                                                            StreamingModeEnum streamingMode,
                                                            bool isStreamingProfiles,
                                                            CancellationToken ct)
    {
        try
        {
            if (string.IsNullOrEmpty(authHeader)) throw new ClientException("AuthHeader may not be null or empty string.");

            using var lanneTorWebSocket = await ConnectAamWebSocketAsync(endpoint, authHeader, ct);

            // Closing the remote socket on cancellation lets a receive blocked on it return; ct is
            // already cancelled when this runs, hence CancellationToken.None, and the close is not
            // awaited.
            using var cancellationDelegate = ct.Register(() =>
            {
                logger.LogWarning("Socket will be closed due to cancellation is requested.\n\t{endpoint} | {mode}", endpoint, streamingMode);
                _ = lanneTorWebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
            });

            // The front end receives the text message SocketOpen only after the remote connection
            // has succeeded.
            if (!isStreamingProfiles) await SendSocketReadyMessage(frontEndWebSocket, ct);

            switch (streamingMode)
            {
                case StreamingModeEnum.SEND:
                    await PipeAudioFromSocketToSocketAsync(frontEndWebSocket, lanneTorWebSocket, ct);
                    break;
                case StreamingModeEnum.RECV:
                    await PipeAudioFromSocketToSocketAsync(lanneTorWebSocket, frontEndWebSocket, ct);
                    break;
                case StreamingModeEnum.SEND_RECV:
                    await SendReceiveData(frontEndWebSocket, lanneTorWebSocket, ct);
                    break;
                default:
                    throw new ClientException("Unknown streaming mode");
            }

            // Unregistering after piping stops a later cancellation from closing the socket; the
            // using declarations then dispose the registration before the socket.
            cancellationDelegate.Unregister();

            return new HttpResponseMessage(HttpStatusCode.OK);
        }
        catch (OperationCanceledException)
        {
            logger.LogInformation("Stream was cancelled.");
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error when sending websocket data to {Endpoint}", endpoint);
            throw;
        }
    }

    private static async Task SendSocketReadyMessage(WebSocket socket, CancellationToken ct)
    {
        await socket.SendAsync(new ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes("SocketOpen")), WebSocketMessageType.Text, true, ct);
    }

    private async Task<ClientWebSocket> ConnectAamWebSocketAsync(string endpoint, string authHeader, CancellationToken ct)
    {
        ClientWebSocket lanneTorWebSocket = new();
        lanneTorWebSocket.Options.SetRequestHeader("Authorization", AuthenticationHeaderValue.Parse(authHeader).ToString());
        await lanneTorWebSocket.ConnectAsync(new Uri(WebSocketBaseUri + endpoint), client, ct);

        return lanneTorWebSocket;
    }

    private async Task SendReceiveData(WebSocket frontEndWebSocket, WebSocket lanneTorWebSocket, CancellationToken ct)
    {
        try
        {
            // Both directions share one token; Task.WhenAll finishes only after both loops end and
            // rethrows an exception from either.
            await Task.WhenAll([
                PipeAudioFromSocketToSocketAsync(frontEndWebSocket, lanneTorWebSocket, ct),
                PipeAudioFromSocketToSocketAsync(lanneTorWebSocket, frontEndWebSocket, ct)
            ]);
        }
        catch (WebSocketException)
        {
            // Sometimes the LanneTor connection is closed abruptly, but with the right error message (it exited its main loop), so this exception is expected.
            if (lanneTorWebSocket.State == WebSocketState.Aborted && IsOkState(frontEndWebSocket))
            {
                logger.LogInformation("LanneTor aborted connection, almost certainly despite normal closure from front-end.");
                return;
            }

            logger.LogError("Error during two way websocket communication. LanneTor Websocket status: {LanneTorWebSocketStatus}, Front end Websocket status: {FrontEndWebSocketStatus}",
                            lanneTorWebSocket.State, frontEndWebSocket.State);
            throw;
        }
    }

    /// <summary>
    /// Any state other than Open, CloseReceived or Closed, such as Aborted or CloseSent, lets the
    /// WebSocketException propagate.
    /// </summary>
    private static bool IsOkState(WebSocket webSocket) => webSocket.State is WebSocketState.Open or WebSocketState.CloseReceived or WebSocketState.Closed;

    /// <summary>
    /// Stops on a zero-byte read, which marks end of stream, or on cancellation; each read goes out
    /// as one complete binary message trimmed to the bytes actually read.
    /// </summary>
    private static async Task ReadToSocketAsync(Stream stream, WebSocket socket, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            byte[] buffer = new byte[DefaultBufferSize];

            var bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, ct);
            if (bytesRead is 0) break;

            buffer = buffer[..bytesRead];
            await socket.SendAsync(buffer, WebSocketMessageType.Binary,
                                   WebSocketMessageFlags.EndOfMessage, ct);
        }
    }

    /// <summary>
    /// Loops while both sockets are open; a Close frame from input ends it without closing output,
    /// empty frames are skipped, and text frames are resent as binary.
    /// </summary>
    private async Task PipeAudioFromSocketToSocketAsync(WebSocket input, WebSocket output, CancellationToken ct)
    {
        byte[] buffer = new byte[DefaultBufferSize];

        while (input.State is WebSocketState.Open && output.State is WebSocketState.Open && !ct.IsCancellationRequested)
        {
            try
            {
                var receiveResult = await input.ReceiveAsync(new ArraySegment<byte>(buffer), ct);
                if (receiveResult.MessageType == WebSocketMessageType.Close) break;

                // The range slice copies exactly Count bytes out of the reused buffer into a new
                // array for each send.
                if (receiveResult.Count > 0) await output.SendAsync(buffer[..receiveResult.Count], WebSocketMessageType.Binary, WebSocketMessageFlags.EndOfMessage, ct);
            }
            catch (OperationCanceledException)
            {
                break; // Exit loop on task cancellation
            }
            catch (WebSocketException ex)
            {
                // Socket faults and cancellation end this direction quietly; any other failure is
                // wrapped in ClientException, which faults the WhenAll in two-way mode.
                logger.LogWarning(ex, "WebSocket exception occurred, exiting the loop.");
                break;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Exception occurred when piping audio between sockets.");
                throw new ClientException("Exception occurred when piping audio between sockets", ex);
            }
        }
    }
}

/*
 * Wraps a remote audio-session HTTP API behind IAudioSessionClient. It lists sessions, plays
 * stored audio files once on targets, creates and deletes sessions, and bridges a caller's
 * WebSocket to a session's send, receive or two-way stream. Every call goes through the injected
 * IAamClient using a relative v1.1 path. The streaming methods first get authorization headers
 * from the scoped header provider for the matching path, and then hand the socket to the client
 * with a StreamingModeEnum direction. Failures come back as AudioSessionException with the
 * original error as the inner exception; session creation and receive cancellation are the
 * exceptions to this.
 */
using System.Net.Http.Json;
using System.Net.WebSockets;
using System.Net.Security;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Clients.Aam.Enums;
using Microsoft.Extensions.Logging;
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.AudioSessions.Exceptions;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.Shared.Dto.Audio;
using Lannetor.Component.WebSockets;
using Lannetor.Component.Clients;
using Lannetor.Component.Telemetry;

namespace Lannetor.Component.Core.AudioSessions.Client
{
    /// <summary>
    /// Keeps no per-call state; the four injected dependencies are all it holds, and they are set
    /// once in the constructor.
    /// </summary>
    public class AudioSessionClient : IAudioSessionClient
    {
        private readonly IAamClient _client;
        private readonly ILanneTorConnectHeaderScopedProvider _connectHeadersProvider;
        private readonly ITelemetryService _telemetryService;
        private readonly ILogger<AudioSessionClient> _logger;

        public AudioSessionClient(IAamClient client, ILanneTorConnectHeaderScopedProvider connectHeadersProvider, ITelemetryService telemetryService, ILogger<AudioSessionClient> logger)
        {
            _client = client;
            _connectHeadersProvider = connectHeadersProvider;
            _telemetryService = telemetryService;
            _logger = logger;
        }

        /// <summary>
        /// Non-success statuses, transport errors and deserialization errors all end in the catch
        /// below. Cancellation is wrapped as AudioSessionException too, not rethrown as
        /// OperationCanceledException.
        /// </summary>
        public async Task<List<AudioSessionDto>> GetAllAudioSessionsAsync(CancellationToken ct)
        {
            _logger.LogInformation("Getting all audio sessions from TELVONEX Audio Manager Pro");
            try
            {
                var response = await _client.SendRequestAsync(HttpMethod.Get, "v1.1/audioSessions", ct);
                response.EnsureSuccessStatusCode();
                return await _client.DeserializeResponseAsync<List<AudioSessionDto>>(response, ct);
            }
            catch (Exception ex)
            {
                throw new AudioSessionException("Could not get audio sessions from TELVONEX Audio Manager Pro.", ex);
            }
        }
        /// <summary>
        /// Sends one POST that plays the given files on the given targets. Priority and repeat are
        /// passed through without checks here. A null list makes string.Join throw
        /// ArgumentNullException before the try, so that error is not wrapped.
        /// </summary>
        public async Task<PlayOneshotAudioFilesResponseDto> PlayOneShotAudioFilesAsync(List<string> audioFileIds, List<string> targetIds, string priority, int repeat, CancellationToken ct)
        {
            _logger.LogInformation("Trying to play audio files on targets.\n\tAudio file ids: [{audioFileIds}], targets: [{targetIds}]", string.Join(", ", audioFileIds), string.Join(", ", targetIds));
            var request = new PlayAudioFilesRequestDto()
            {
                FileIds = audioFileIds,
                Targets = targetIds,
                Prio = priority,
                Repeat = repeat,
            };
            try
            {
                var response = await _client.SendRequestAsync(HttpMethod.Post, "v1.1/audioSessions/oneshotPlayAudioFiles", ct, request);
                response.EnsureSuccessStatusCode();
                return await _client.DeserializeResponseAsync<PlayOneshotAudioFilesResponseDto>(response, ct);
            }
            catch (Exception ex)
            {
                // The ids are repeated in the message so the exception still identifies the
                // request where the log line is not at hand.
                throw new AudioSessionException($"Could not play audio files on targets \n\tAudio file ids: [{string.Join(", ", audioFileIds)}], targets: [{string.Join(", ", targetIds)}]", ex);
            }
        }

        /// <summary>
        /// Returns the id it was given, not data from the response body, once the DELETE succeeds.
        /// </summary>
        public async Task<string> DeleteAudioSessionAsync(string audioSessionId, CancellationToken ct)
        {
            _logger.LogInformation("Deleting ongoing audio session with id " + audioSessionId + "...");
            try
            {
                var endpoint = "v1.1/audioSessions/" + audioSessionId;
                var response = await _client.SendRequestAsync(HttpMethod.Delete, endpoint, ct);
                response.EnsureSuccessStatusCode();
                return audioSessionId;
            }
            catch (Exception ex)
            {
                // Among these methods, only this one reports the failure to telemetry and logs the
                // exception object before wrapping it.
                _telemetryService.SendException(TelemetryCategory.Backend, ex);
                _logger.LogError(ex, "Could not delete ongoing audio session.");
                throw new AudioSessionException($"Failed to delete ongoing audio session with id " + audioSessionId + ".", ex);
            }
        }
        /// <summary>
        /// Creates a session of type WS, the kind the streaming methods below attach to by session
        /// id. A duplexDevice id is wrapped in a DuplexDeviceDto only when it is non-null, so
        /// omitting it sends a null device. The codec is forwarded as given.
        /// </summary>
        public async Task<CreateAudioSessionResponseDto> CreateAudioSessionAsync(string prio, List<string> targets, CancellationToken ct, string ? duplexDevice = null, CodecDto? codec = null)
        {
            try
            {
                var request = new CreateAudioSessionRequestDto()
                {
                    DuplexDevice = duplexDevice != null ? new DuplexDeviceDto() { Id = duplexDevice } : null,
                    Codec = codec,
                    Prio = prio,
                    Type = "WS",
                    Targets = targets,
                };


                var response = await _client.SendRequestAsync(HttpMethod.Post, "v1.1/audioSessions", ct, request);
                response.EnsureSuccessStatusCode();
                return await _client.DeserializeResponseAsync<CreateAudioSessionResponseDto>(response, ct);

            }
            catch (HttpRequestException ex) when (ex.StatusCode == System.Net.HttpStatusCode.UnprocessableEntity)
            {
                // A 422 status is turned into DeviceInputException instead of
                // AudioSessionException, so callers can tell a disabled or missing input source
                // apart from other failures. The exception filter keeps the general catch below
                // from seeing it.
                throw new Core.Target.Exceptions.DeviceInputException("Device input source is disabled or missing", ex);
            }
            catch (Exception ex)
            {
                // Logs the parameters but not the exception; the cause is kept only as the inner
                // exception.
                _logger.LogError("Could not create audio session. Prio: {prio}, targets: {targets}, duplex device: {duplexDevice}, codec: {codec}", prio, targets, duplexDevice, codec?.ToString());
                throw new AudioSessionException("Failed to create audio session.", ex);
            }
        }
        /// <summary>
        /// Upload direction: audio from the caller's socket is piped into the session's send
        /// endpoint.
        /// </summary>
        public async Task PipeAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
        {
            try
            {
                // The provider gets the path with an api/ prefix and the GET method, while the
                // client below gets the same path without the prefix. Both must name the same
                // endpoint.
                var authorization = await _connectHeadersProvider.GetAuthorizationHeadersAsync(
                "api/v1.1/audioSessions/" + sessionId + "/ws/send",
                HttpMethod.Get.Method, ct);
                var response = await _client.SendRequestAsync($"v1.1/audioSessions/{sessionId}/ws/send", authorization, socket, StreamingModeEnum.SEND, isStreamingProfiles, ct);
                // The status is checked only after SendRequestAsync, which was given the socket,
                // has returned.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Could not upload audio stream");
                throw new AudioSessionException("Could not upload audio stream.", ex);
            }
        }

        public async Task ReceiveAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
        {
            try
            {

                // Headers are fetched with CancellationToken.None, so cancelling ct cannot abort
                // this step. ct only reaches the streaming call.
                var authorization = await _connectHeadersProvider.GetAuthorizationHeadersAsync(
                "api/v1.1/audioSessions/" + sessionId + "/ws/recv",
                HttpMethod.Get.Method, CancellationToken.None);
                var response = await _client.SendRequestAsync($"v1.1/audioSessions/{sessionId}/ws/recv", authorization, socket, StreamingModeEnum.RECV, isStreamingProfiles, ct);

                response.EnsureSuccessStatusCode();
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown unchanged here. The send and two-way methods wrap it in
                // AudioSessionException instead.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error when receiving stream");
                throw new AudioSessionException("Could not receive audio stream.", ex);
            }
        }

        /// <summary>
        /// Two-way mode: one socket carries audio in both directions through the sendrecv endpoint,
        /// with headers requested for that same path.
        /// </summary>
        public async Task SendReceiveAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
        {
            try
            {
                var authorization = await _connectHeadersProvider.GetAuthorizationHeadersAsync(
                "api/v1.1/audioSessions/" + sessionId + "/ws/sendrecv",
                HttpMethod.Get.Method, ct);
                var response = await _client.SendRequestAsync($"v1.1/audioSessions/{sessionId}/ws/sendrecv", authorization, socket, StreamingModeEnum.SEND_RECV, isStreamingProfiles, ct);

                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                // Any failure, including a non-success status or cancellation, is logged with its
                // exception before being wrapped.
                _logger.LogError(ex, "Error when sending/receiving stream");
                throw new AudioSessionException("Could not send/receive audio stream.", ex);
            }
        }
    }
}

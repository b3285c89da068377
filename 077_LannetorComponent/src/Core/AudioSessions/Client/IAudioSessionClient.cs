/*
 * Audio session contract: create, list and delete sessions, play audio files once on targets, and
 * three WebSocket streaming calls keyed by session id.
 */
using System.Net.WebSockets;
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.Shared.Dto.Audio;

namespace Lannetor.Component.Core.AudioSessions.Client;

public interface IAudioSessionClient
{
    /// <summary>
    /// The duplex device and codec are optional and follow the token; the response is nullable.
    /// </summary>
    Task<CreateAudioSessionResponseDto?> CreateAudioSessionAsync(string prio, List<string> targets, CancellationToken ct, string? duplexDevice = null, CodecDto? codec = null);

    Task<List<AudioSessionDto>?> GetAllAudioSessionsAsync(CancellationToken ct);

    Task<string?> DeleteAudioSessionAsync(string? audioSessionId, CancellationToken ct);

    /// <summary>
    /// Takes audio file ids, target ids, a priority string and a repeat count in one call.
    /// </summary>
    Task<PlayOneshotAudioFilesResponseDto?> PlayOneShotAudioFilesAsync(List<string> audioFileIds, List<string> targetIds, string priority, int repeat, CancellationToken ct);

    /// <summary>
    /// The three streaming calls share one shape: session id, an open WebSocket, a
    /// streaming-profiles flag and a token.
    /// </summary>
    Task PipeAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);

    Task ReceiveAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);

    Task SendReceiveAudioStreamAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);
}

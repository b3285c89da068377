/*
 * Declares the operations on audio sessions: an async initialization, lookup and add, update or
 * remove of session DTOs, creating and deleting sessions by priority and targets, playing audio
 * files to targets, and moving audio over a WebSocket in send, receive or both directions.
 */
using System.Net.WebSockets;
using Lannetor.Component.Core.AudioSessions.Dto;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

namespace Lannetor.Component.Core.AudioSessions.Services;

public interface IAudioSessionsService
{
    Task InitializeAsync(CancellationToken ct);
    AudioSessionDto GetAudioSession(string audioSessionId);
    List<AudioSessionDto> GetAllAudioSessions();
    bool AddSession(AudioSessionDto audioSession);
    bool UpdateSession(AudioSessionDto audioSession);
    bool RemoveSession(AudioSessionDto audioSession);
    Task<List<string>> GetAudioSessionsByCustomActionIdAsync(string customActionId);
    Task<HttpAudioSessionDto> PlayAudioFilesAsync(List<string> audioFileIds, List<string> targetIds, string priority, int repeat, CancellationToken ct);
    /// <summary>
    /// The duplexDevice and codec parameters are optional and come after the cancellation token, so
    /// callers can leave them out.
    /// </summary>
    Task<string> CreateSessionAsync(string prio, List<string> targets, CancellationToken ct, string? duplexDevice = null, CodecDto? codec = null);
    /// <summary>
    /// isOneShotAudioSession defaults to false, so ordinary deletions need not pass it.
    /// </summary>
    Task<string> DeleteSessionAsync(string sessionId, CancellationToken ct, bool isOneShotAudioSession = false);
    Task SendAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);
    Task ReceiveAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);
    Task SendReceiveAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct);
    List<string> GetTargetIds(string audioSessionId);
}

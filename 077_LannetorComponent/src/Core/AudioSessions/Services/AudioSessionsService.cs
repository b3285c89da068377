using Lannetor.Component.Core.AudioSessions.Client;
using Lannetor.Component.Core.AudioSessions.Exceptions;
using Lannetor.Component.Core.AudioSessions.Dto;
using MassTransit;
using Lannetor.Component.Core.Cache.Dto;
using Microsoft.Extensions.Logging;
using System.Net.WebSockets;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Data.AudioSessions.Entities;
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.Shared.Exceptions;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

namespace Lannetor.Component.Core.AudioSessions.Services;

/// <summary>
/// Keeps the session cache, the local store and the audio server in step. Sessions created here go
/// into all three. One-shot playback sessions never enter the cache.
/// </summary>
public class AudioSessionsService : IAudioSessionsService
{
    // Dependency injection fields
    private readonly IBus _bus;
    private readonly IAudioSessionClient _client;
    private readonly IAudioSessionRepository _audioSessionRepository;
    private readonly IDtoCache<AudioSessionDto> _cache;
    private readonly ILogger<AudioSessionsService> _logger;
    private readonly ITelemetryService _telemetryService;

    #region Constructor

    /// <summary>
    /// Construct the audio sessions service with dependencies.
    /// </summary>
    /// <param name="bus"></param>
    /// <param name="client"></param>
    /// <param name="audioSessionRepository"></param>
    /// <param name="cache"></param>
    /// <param name="logger"></param>
    /// <param name="telemetryService"></param>
    public AudioSessionsService(IBus bus, IAudioSessionClient client, IAudioSessionRepository audioSessionRepository,
        IDtoCache<AudioSessionDto> cache, ILogger<AudioSessionsService> logger, ITelemetryService telemetryService)
    {
        _bus = bus;
        _client = client;
        _audioSessionRepository = audioSessionRepository;
        _cache = cache;
        _logger = logger;
        _telemetryService = telemetryService;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Initialize the audio session cache with current sessions.
    /// </summary>
    /// <param name="ct"></param>
    /// <exception cref="AudioSessionException"></exception>
    public async Task InitializeAsync(CancellationToken ct)
    {
        try
        {
            // Get AudioSessions from AAM Pro
            var aamAudioSessions = await _client.GetAllAudioSessionsAsync(ct);

            // Remove all session that could not be found in AAM Pro
            var storedAudioSessions = await _audioSessionRepository.GetAllAsync();
            // Only sessions known to both the server and the store are cached. With server {A,B}
            // and store {B,C}, the cache holds {B} and C is dropped from the store. A is neither
            // cached nor stored.
            var filteredAudioSessions = aamAudioSessions.Where(s =>
                storedAudioSessions.Any(t => t.Id.Equals(s.Id))).ToList();

            var removeAudioSessions = storedAudioSessions.Where(s =>
                !aamAudioSessions.Any(t => t.Id.Equals(s.Id))).ToList();
            if (!removeAudioSessions.IsEmpty())
            {
                // Each removal is started without being awaited, so the count logged next is of
                // sessions selected for removal.
                removeAudioSessions.ForEach(session => _ = _audioSessionRepository.RemoveAsync(session.Id));
                _logger.LogInformation("Removed [{count}] AudioSessions from database, due to they where not found in AAM.", removeAudioSessions.Count);
            }

            // The stored count is stored minus removed, that is, stored sessions also found on the
            // server. With 2 stored and 1 removed it logs 1.
            _logger.LogInformation("Initialized audio sessions cache with [{count}] sessions, where stored sessions [{storedCount}] and AAM sessions [{AamAudioSessionsCount}].", filteredAudioSessions.Count, storedAudioSessions.Count - removeAudioSessions.Count, aamAudioSessions.Count);

            // The cache is filled before the message is published, so consumers reacting to it see
            // the synced sessions.
            _cache.Initialize(filteredAudioSessions);

            await _bus.Publish(new CacheInitializedMessage
            {
                Type = CacheType.AudioSession
            }, ct);
        }
        catch (CoreException e)
        {
            // Only CoreException and its subtypes, including AudioSessionException, are wrapped
            // here. Any other exception propagates unchanged.
            throw new AudioSessionException("Could not initialize the audio session cache.", e);
        }
    }

    /// <summary>
    /// Tries to find and returns the AudioSession from the cache.
    /// </summary>
    /// <param name="audioSessionId"></param>
    /// <returns></returns>
    public AudioSessionDto? GetAudioSession(string audioSessionId)
    {
        // The TryGet result is ignored and the out value is returned as is. Callers below treat
        // null as not cached.
        _cache.TryGet(audioSessionId, out var audioSessionDto);
        return audioSessionDto;
    }

    /// <summary>
    /// Returns all AudioSessions from the cache.
    /// </summary>
    /// <returns></returns>
    public List<AudioSessionDto> GetAllAudioSessions()
    {
        return _cache.GetAll();
    }

    /// <summary>
    /// Add an AudioSession to the cache.
    /// </summary>
    /// <param name="audioSession"></param>
    public bool AddSession(AudioSessionDto audioSession)
    {
        return _cache.Add(audioSession);
    }

    /// <summary>
    /// Update the AudioSession to the new information. 
    /// </summary>
    /// <param name="audioSession"></param>
    public bool UpdateSession(AudioSessionDto audioSession)
    {
        return _cache.Update(audioSession);
    }

    /// <summary>
    /// Remove an AudioSession from the cache. 
    /// </summary>
    /// <param name="audioSession"></param>
    public bool RemoveSession(AudioSessionDto audioSession)
    {
        return _cache.Remove(audioSession);
    }

    /// <summary>
    /// Queries the database for AudioSessions based on the specified customActionId.
    /// </summary>
    /// <param name="customActionId"></param>
    /// <returns></returns>
    public async Task<List<string>> GetAudioSessionsByCustomActionIdAsync(string customActionId)
    {
        var audioSessions = await _audioSessionRepository.GetByCustomActionIdAsync(customActionId);
        return audioSessions.Select(session => session.Id).ToList();
    }

    /// <summary>
    /// Plays a list of audio resources. Automatically decides if the resource is WAV, MP3 or TTS. 
    /// </summary>
    /// <param name="audioFileIds"></param>
    /// <param name="targetIds"></param>
    /// <param name="priority"></param>
    /// <param name="repeat"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<HttpAudioSessionDto> PlayAudioFilesAsync(List<string> audioFileIds, List<string> targetIds,
        string priority, int repeat, CancellationToken ct)
    {
        // One-shot sessions are neither cached nor stored here. That is why DeleteSessionAsync can
        // skip the cache for them.
        var httpSession =
            await _client.PlayOneShotAudioFilesAsync(audioFileIds, targetIds, priority, repeat, ct);
        
        _logger.LogDebug("Announcement sent with id: {ID}, targets: {Targets}, protocol: {Protocol}, priority: {Prio}",
            httpSession.Id, httpSession.Targets, httpSession.Protocol, httpSession.Prio);

        return new HttpAudioSessionDto
        {
            Id = httpSession.Id,
            Prio = httpSession.Prio,
            Targets = httpSession.Targets
        };
    }

    /// <summary>
    /// Deletes a session based on the id of the session. 
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="ct"></param>
    /// <param name="isOneShotAudioSession"></param>
    /// <returns></returns>
    public async Task<string> DeleteSessionAsync(string sessionId, CancellationToken ct,
        bool isOneShotAudioSession = false)
    {
        // The server is asked first. If that fails with AudioSessionException it is only logged,
        // so the local copies are still removed and the id is returned.
        await DeleteSessionInAamAsync(sessionId, ct);
        await DeleteSessionLocallyAsync(sessionId, isOneShotAudioSession);

        _logger.LogInformation("Removed AudioSession with ID: {id}.", sessionId);

        return sessionId;
    }

    /// <summary>
    /// Send an audio stream, to the AudioSession with targets and priority.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="socket"></param>
    /// <param name="isStreamingProfiles"></param>
    /// <param name="ct"></param>
    public async Task SendAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles, CancellationToken ct)
    {
        await _client.PipeAudioStreamAsync(sessionId, socket, isStreamingProfiles, ct);
    }

    /// <summary>
    /// Receive an audio stream from the AudioSession with targets and priority. 
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="socket"></param>
    /// <param name="isStreamingProfiles"></param>
    /// <param name="ct"></param>
    public async Task ReceiveAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles,
        CancellationToken ct)
    {
        await _client.ReceiveAudioStreamAsync(sessionId, socket, isStreamingProfiles, ct);
    }

    /// <summary>
    /// Send and receive audio between the service and the device in the AudioSession.
    /// This feature is only for two-way paging capable devices. 
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="socket"></param>
    /// <param name="isStreamingProfiles"></param>
    /// <param name="ct"></param>
    /// <exception cref="AudioSessionException"></exception>
    public async Task SendReceiveAudioAsync(string sessionId, WebSocket socket, bool isStreamingProfiles,
        CancellationToken ct)
    {
        // Two-way audio needs the session in the cache, so an uncached id fails before the server
        // is contacted.
        var audioSession = GetAudioSession(sessionId) ??
                           throw new AudioSessionException($"Could not find AudioSession with Id: {sessionId} in cache.");

        // Rejected unless it is a WebSocket session with one device target and a duplex device.
        if (!ValidateAudioSession(audioSession))
        {
            _logger.LogWarning("Tried to do two-way paging on a non compatible audio session");
            throw new AudioSessionException("Tried to do two-way paging on a non compatible audio session.");
        }

        await _client.SendReceiveAudioStreamAsync(sessionId, socket, isStreamingProfiles, ct);
    }

    /// <summary>
    /// Returns the targets that are part of the specified AudioSession.
    /// </summary>
    /// <param name="audioSessionId"></param>
    /// <returns></returns>
    public List<string> GetTargetIds(string audioSessionId)
    {
        var audioSession = GetAudioSession(audioSessionId);
        if (audioSession != null)
        {
            return audioSession.Targets;
        }

        _logger.LogWarning("Could not find cached AudioSession with ID: {ID}.", audioSessionId);

        // Each miss adds 1 to a daily additive counter named GetTargetIdsFromCacheFailed.
        _telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.CacheHit, TelemetryAggregationInterval.Daily,
        [
            new AdditiveAggregation(nameof(GetTargetIds) + "FromCacheFailed", 1)
        ]));

        // A miss returns an empty list rather than null.
        return [];
    }

    /// <summary>
    /// Creates an AudioSession with the prio and targets supplied. 
    /// </summary>
    /// <param name="prio"></param>
    /// <param name="targets"></param>
    /// <param name="ct"></param>
    /// <param name="duplexDevice"></param>
    /// <param name="codec"></param>
    /// <returns></returns>
    public async Task<string> CreateSessionAsync(string prio, List<string> targets, CancellationToken ct,
        string? duplexDevice = null, CodecDto? codec = null)
    {
        // The caller's token is not passed on, so creation on the server is not cancelled by ct.
        var response = await _client.CreateAudioSessionAsync(prio, targets, CancellationToken.None, duplexDevice, codec);

        // The response type picks the cached DTO. An unknown type is logged and not cached, but it
        // is still stored below. The Add result is discarded, so an id already in the cache is not
        // reported.
        switch (response.Type)
        {
            case "HTTP":
                _ = _cache.Add(new HttpAudioSessionDto
                {
                    Id = response.Id,
                    Prio = response.Prio,
                    Targets = response.Targets
                });
                break;
            case "WS":
                _ = _cache.Add(new WebSocketAudioSessionDto
                {
                    Id = response.Id,
                    Prio = response.Prio,
                    Targets = response.Targets,
                    DuplexDevice = new DuplexDeviceDto
                    {
                        Id = duplexDevice ?? string.Empty
                    }
                });
                break;
            default:
                _logger.LogWarning("Skipped add to cache due to unhandled type.");
                break;
        }

        // The stored id is what lets InitializeAsync keep this session in the cache after a
        // restart, provided the server still has it.
        await _audioSessionRepository.AddAsync(new AudioSession { Id = response.Id });

        _logger.LogInformation("Added AudioSession [{id}].", response.Id);

        return response.Id;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Deletes an AudioSession in AAM Pro.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="ct"></param>
    /// <exception cref="AudioSessionException"></exception>
    private async Task DeleteSessionInAamAsync(string sessionId, CancellationToken ct)
    {
        try
        {
            await _client.DeleteAudioSessionAsync(sessionId, ct);
            _logger.LogDebug("Deleted AudioSession with ID: {ID} in AAM Pro.", sessionId);
        }
        catch (AudioSessionException e)
        {
            _logger.LogError(e, "Tried to remove AudioSession with id: {SessionId}, from AAM Pro, but failed.",
                sessionId);
        }
    }

    /// <summary>
    /// Deletes an AudioSession in either the cache or the database, depending on the isOneShotAudioSession parameter.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="isOneShotAudioSession"></param>
    /// <exception cref="AudioSessionException"></exception>
    private async Task DeleteSessionLocallyAsync(string sessionId, bool isOneShotAudioSession)
    {
        try
        {
            // One-shot sessions were never cached, so only the store removal applies to them. A
            // cache miss for other sessions is only logged.
            if (!isOneShotAudioSession)
            {
                var removedFromCache = RemoveSessionFromCache(sessionId);
                if (!removedFromCache)
                {
                    _logger.LogWarning("Could not remove AudioSession with ID: {id} from the cache.", sessionId);
                }
            }

            // Runs for every session, one-shot or not. A false result is logged, not thrown.
            var removed = await _audioSessionRepository.RemoveAsync(sessionId);
            if (!removed)
            {
                _logger.LogWarning("Could not remove AudioSession with ID: {id} from the database.", sessionId);
            }
        }
        catch (AudioSessionException e)
        {
            _logger.LogError(e, "Tried to remove AudioSession with id: {SessionId}, from the database, but failed.",
                sessionId);
        }
    }

    /// <summary>
    /// Removes the AudioSession from the cache based on the AudioSession id.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <returns></returns>
    private bool RemoveSessionFromCache(string sessionId)
    {
        var audioSession = GetAudioSession(sessionId);
        if (audioSession == null)
        {
            _logger.LogWarning("Could not find cached AudioSession with ID: {ID}.", sessionId);
            return false;
        }
        // The cached DTO itself is passed, because the cache removes by instance, not by id.
        return _cache.Remove(audioSession);
    }

    /// <summary>
    /// Validates that the audio session is of the right type. In this case a WebSocket AudioSession, and that that target
    /// id is a device ID. 
    /// </summary>
    /// <param name="audioSession"></param>
    /// <returns></returns>
    private static bool ValidateAudioSession(AudioSessionDto audioSession)
    {
        // Exactly one target is required, and its id must start with "dev_". A session with
        // several targets fails even if one is a device.
        return audioSession is WebSocketAudioSessionDto wsAudioSession && wsAudioSession.Targets.Count == 1 && wsAudioSession.Targets.Take(1).First().StartsWith("dev_") &&
               wsAudioSession.DuplexDevice != null;
    }

    #endregion
}

/*
 * Persistence contract for audio session entities: lookups by id or custom action id, single and
 * batch adds, update, removal, and linking a session to a custom action. None of these calls take
 * a cancellation token.
 */
using Lannetor.Component.Core.Data.AudioSessions.Entities;

namespace Lannetor.Component.Core.Data.AudioSessions.Repository;

public interface IAudioSessionRepository
{
    Task<AudioSession?> GetByIdAsync(string id);

    Task<List<AudioSession>> GetByCustomActionIdAsync(string customActionId);

    Task<bool> UpdateCustomActionIdAsync(string audioSessionId, string customActionId);

    Task<List<AudioSession>> GetAllAsync();

    Task<AudioSession?> AddAsync(AudioSession audioSession);

    Task<List<AudioSession>> AddRangeAsync(List<AudioSession> audioSessions);

    Task<AudioSession?> UpdateAsync(AudioSession audioSession);

    Task<bool> RemoveAsync(string id);

    Task<bool> RemoveAllAsync();
}

/*
 * Wraps Entity Framework access to AudioSession rows. Each public method takes one process-wide
 * semaphore, does its query or save, and releases the semaphore in a finally block, so only one of
 * these operations runs at a time. Write failures (DbUpdateException) are sent to telemetry and
 * logged. Most write methods then rethrow them as AudioSessionException, while
 * UpdateCustomActionIdAsync returns false instead. Reads use AsNoTracking, so a read entity must
 * go back through UpdateAsync to have its changes saved.
 */
using Lannetor.Component.Core.AudioSessions.Exceptions;
using Lannetor.Component.Core.Data.AudioSessions.Entities;
using Lannetor.Component.Telemetry;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Data.AudioSessions.Repository;

public class AudioSessionRepository : IAudioSessionRepository
{
    private readonly ComponentDatabaseContext _context;
    private readonly ILogger<AudioSessionRepository> _logger;
    private readonly ITelemetryService _telemetry;

    public AudioSessionRepository(
        ComponentDatabaseContext context,
        ILogger<AudioSessionRepository> logger,
        ITelemetryService telemetry)
    {
        _context = context;
        _logger = logger;
        _telemetry = telemetry;
    }

    /// <summary>
    /// The semaphore is static, so it serializes access across every instance of the repository,
    /// not only within a single instance.
    /// </summary>
    private static readonly SemaphoreSlim DbAccessSemaphore = new(1, 1);

    public async Task<List<AudioSession>> AddRangeAsync(List<AudioSession> audioSessions)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            _context.AddRange(audioSessions);
            await _context.SaveChangesAsync();
            return audioSessions;
        }
        catch (DbUpdateException ex)
        {
            _telemetry.SendException(TelemetryCategory.EntityFramework, ex);
            _logger.LogError("Failed to save range of AudioSessions.");
            throw new AudioSessionException("Failed to save range of AudioSessions.");
        }
        finally
        {
            // The release is in finally so the semaphore is freed even when an exception is
            // thrown; otherwise every later call would wait forever.
            DbAccessSemaphore.Release();
        }
    }

    public async Task<AudioSession> UpdateAsync(AudioSession audioSession)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            // Update attaches the entity and marks it as modified, which suits the untracked
            // objects returned by the read methods.
            _context.Update(audioSession);
            await _context.SaveChangesAsync();
            return audioSession;
        }
        catch (DbUpdateException ex)
        {
            _telemetry.SendException(TelemetryCategory.EntityFramework, ex);
            _logger.LogError("Failed to update AudioSession with ID: {0}", audioSession.Id);
            throw new AudioSessionException("Failed to update AudioSession with ID: " + audioSession.Id);
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<bool> UpdateCustomActionIdAsync(string audioSessionId, string customActionId)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            var existingSession = await _context.AudioSession
                .FirstOrDefaultAsync(audioSession => audioSession.Id == audioSessionId);
            if (existingSession == null)
            {
                _logger.LogError("Audio session with ID: {audioSessionId} not found.", audioSessionId);
                // AudioSessionException isn't a DbUpdateException, so the catch below doesn't
                // handle it: it reaches the caller, and finally still releases the semaphore.
                throw new AudioSessionException("Audio session with ID: " + audioSessionId + " not found.");
            }

            // The entity was loaded with tracking, so setting the property is enough for
            // SaveChangesAsync to write it.
            existingSession.CustomActionId = customActionId;
            
            await _context.SaveChangesAsync();
            return true;
        }
        catch (DbUpdateException ex)
        {
            _telemetry.SendException(TelemetryCategory.EntityFramework, ex);
            _logger.LogError(ex, "Unexpected problem while saving changes to database.");
            // Unlike the other write methods, a save failure here is reported as false rather than
            // thrown.
            return false;
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<bool> RemoveAllAsync()
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            var audioSessions = _context.AudioSession;
            // RemoveRange enumerates the DbSet, which loads every row and marks it for deletion;
            // all of them are deleted in a single save. An empty table still returns true.
            _context.AudioSession.RemoveRange(audioSessions);
            await _context.SaveChangesAsync();
            return true;
        }
        catch (DbUpdateException ex)
        {
            _telemetry.SendException(TelemetryCategory.EntityFramework, ex);
            _logger.LogError("Failed to remove all AudioSessions.");
            throw new AudioSessionException("Failed to remove all AudioSessions.");
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<bool> RemoveAsync(string id)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            // FindAsync looks up the primary key and checks entities already tracked by the
            // context before querying.
            var audioSession = await _context.AudioSession.FindAsync(id);
            if (audioSession != null)
            {
                _context.Remove(audioSession);
                await _context.SaveChangesAsync();
                return true;
            }

            // A missing Id isn't treated as an error: it returns false and logs a warning.
            _logger.LogWarning("Failed to find AudioSession with ID: {0}", id);
            return false;
        }
        catch (DbUpdateException ex)
        {
            _telemetry.SendException(TelemetryCategory.EntityFramework, ex);
            _logger.LogError("Failed to remove AudioSession with ID: {0}", id);
            throw new AudioSessionException("Failed to remove AudioSession with ID: " + id);
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<AudioSession?> GetByIdAsync(string id)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            // Returns null when no session has this Id. Read errors aren't caught and go straight
            // to the caller.
            return await _context.AudioSession
                .AsNoTracking()
                .FirstOrDefaultAsync(audioSession => audioSession.Id == id);
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<List<AudioSession>> GetByCustomActionIdAsync(string customActionId)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            return await _context.AudioSession
                .AsNoTracking()
                .Where(session => session.CustomActionId == customActionId)
                .ToListAsync();
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<List<AudioSession>> GetAllAsync()
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            return await _context.AudioSession
                .AsNoTracking()
                .ToListAsync();
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }

    public async Task<AudioSession> AddAsync(AudioSession audioSession)
    {
        await DbAccessSemaphore.WaitAsync();
        try
        {
            _context.AudioSession.Add(audioSession);
            await _context.SaveChangesAsync();
            return audioSession;
        }
        catch (DbUpdateException ex)
        {
            _telemetry.SendException(TelemetryCategory.EntityFramework, ex);
            _logger.LogError("Failed to save new AudioSettings with ID: {0}.", audioSession.Id);
            throw new AudioSessionException("Failed to save new AudioSettings with ID: " + audioSession.Id + ".");
        }
        finally
        {
            DbAccessSemaphore.Release();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.AudioFiles.Client;
using Lannetor.Component.Core.AudioFiles.Exceptions;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.Cache.Messages;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AudioFiles.Services;

/// <summary>
/// Service for handling audio file operations, providing cached access to audio files
/// from Telvonex Audio Manager Pro.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="AudioFilesService"/> class.
/// </remarks>
/// <param name="bus">The MassTransit bus for message publishing.</param>
/// <param name="client">The client for querying audio files.</param>
/// <param name="cache">The cache for storing audio file DTOs.</param>
/// <param name="logger">The logger for logging operations.</param>
public class AudioFilesService(
    IBus bus,
    IAudioFilesClient client,
    IDtoCache<AudioFileDto> cache,
    ILogger<AudioFilesService> logger) : IAudioFilesService
{
    /// <summary>
    /// Initializes the service by loading all audio files into the cache from the Telvonex Audio Manager Pro station server.
    /// </summary>
    /// <param name="ct">The cancellation token.</param>
    public async Task InitializeAsync(CancellationToken ct)
    {
        // The cache is filled before the ready message goes out, so components reacting to
        // CacheInitializedMessage find it populated. If the query fails, nothing is cached or
        // published.
        try
        {
            // Query all audio files from the Telvonex Audio Manager Pro service
            var audioFiles = await client.GetAllAudioFilesAsync(ct);

            // Initialize cache with all file
            cache.Initialize(audioFiles);

            // Publish initialization message for other components waiting on cache
            await bus.Publish(new CacheInitializedMessage 
            { 
                Type = CacheType.AudioFile // Use AudioFile type for audio files cache
            }, ct);
        }
        catch (AudioFilesException)
        {
            // The client has already logged the underlying error with its exception, so only
            // context is added here. The rethrow keeps the failure visible to the caller. Other
            // exception types pass through without this log entry.
            logger.LogError("Failed to initialize audio files cache.");
            throw;
        }
    }

    #region CRUD Operations

    /// <summary>
    /// Adds a new audio file to the cache.
    /// </summary>
    /// <param name="audioFile">The audio file DTO to add.</param>
    /// <returns>True if the item was added, false if it already exists.</returns>
    public bool AddAudioFile(AudioFileDto audioFile)
    {
        return cache.Add(audioFile);
    }
    
    /// <summary>
    /// Updates an existing audio file in the cache.
    /// </summary>
    /// <param name="audioFile">The audio file DTO with updated information.</param>
    /// <returns>True if the item was updated, false if it was not found.</returns>
    public bool UpdateAudioFile(AudioFileDto audioFile)
    {
        return cache.Update(audioFile);
    }
    
    /// <summary>
    /// Removes an audio file from the cache.
    /// </summary>
    /// <param name="audioFile">The audio file DTO to remove.</param>
    /// <returns>True if the item was removed, false if it was not found.</returns>
    public bool RemoveAudioFile(AudioFileDto audioFile)
    {
        return cache.Remove(audioFile);
    }

    #endregion

    #region Query Operations

    /// <summary>
    /// Gets all announcement audio files.
    /// </summary>
    /// <returns>A list of announcement audio files.</returns>
    public List<AudioFileDto> GetAnnouncements()
    {
        // The match is ordinal and case-sensitive, so a library spelled "announcements" is not
        // included.
        return cache.GetAll()
            .Where(file => file.Library.Equals("Announcements"))
            .ToList();
    }
    
    /// <summary>
    /// Gets announcement audio files filtered by the specified announcement IDs.
    /// </summary>
    /// <param name="announcementIds">List of announcement IDs to filter by.</param>
    /// <returns>A filtered list of announcement audio files.</returns>
    public List<AudioFileDto> GetAnnouncements(List<string> announcementIds)
    {
        // An empty ID list yields an empty result. Duplicate IDs do not duplicate files, and IDs
        // must match exactly.
        return GetAnnouncements()
            .Where(announcement => announcementIds.Contains(announcement.Id))
            .ToList();
    }
    
    /// <summary>
    /// Gets announcement audio files with formatted path and length in the name.
    /// </summary>
    /// <returns>A list of announcements with formatted names including path and duration.</returns>
    public List<AudioFileDto> GetAnnouncementsWithPathAndLength()
    {
        // Each `with` produces a new record, so the cached instances keep their plain names. For
        // example, Name "Welcome", Path "/Lobby/" and Length 75 give "Welcome (Lobby) [1m 15s]".
        // Sorting is by Path first, then by the rewritten Name.
        return GetAnnouncements()
            .Select(audioFile => audioFile with
            {
                Name = $"{audioFile.Name}{FormatPath(audioFile.Path)} [{FormatTime(audioFile.Length)}]"
            })
            .OrderBy(t => t.Path)
            .ThenBy(t => t.Name)
            .ToList();
    }

    /// <summary>
    /// Clears the cache, removing all audio files.
    /// </summary>
    public bool TryGetAudioFile(string audioFileId, out AudioFileDto? audioFile)
    {
        var found = cache.TryGet(audioFileId, out var cached);
        audioFile = found ? cached : null;
        return found;
    }

    public void ClearCache()
    {
        cache.Clear();
    }
    
    /// <summary>
    /// Formats a time duration in seconds to a human-readable string (hours, minutes, seconds).
    /// </summary>
    /// <param name="timeInSeconds">The time duration in seconds.</param>
    /// <returns>A formatted string representation of the time duration.</returns>
    private static string FormatTime(double timeInSeconds)
    {
        TimeSpan timeInterval = TimeSpan.FromSeconds(timeInSeconds);
        // Leading zeros and empty units are trimmed: 3725 gives "01h 02m 05s" and then "1h 02m
        // 05s", 45 gives "45s" and 5 gives "5s". Zero trims to an empty string. hh holds only the
        // hours within a day, so 90000 seconds shows as "1h 00m 00s". Fractions of a second are
        // dropped.
        return timeInterval.ToString(@"hh\h\ mm\m\ ss\s").TrimStart('0', 'h', 'm', 's', ':', ' ');
    }
    
    /// <summary>
    /// Formats an audio file path for display purposes, removing leading and trailing slashes.
    /// </summary>
    /// <param name="path">The file system path to format.</param>
    /// <returns>A formatted path string wrapped in parentheses, or empty string if path is empty or the root.</returns>
    private static string FormatPath(string path)
    {
        // The first and last characters are dropped without checking, which relies on the leading
        // and trailing "/" that AudioFileDto.Path requires. For example, "/Lobby/Doors/" becomes "
        // (Lobby/Doors)".
        return !path.IsEmpty() && path != "/"
            ? $" ({path[1..^1]})"
            : string.Empty;
    }

    #endregion
}

/*
 * Audio file service backed by a cache: InitializeAsync fills it, add, update and remove return
 * bool outcomes, the announcement queries and TryGetAudioFile read it, and ClearCache empties it.
 */
using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.Core.AudioFiles.Services;

public interface IAudioFilesService
{
    Task InitializeAsync(CancellationToken ct);

    bool AddAudioFile(AudioFileDto audioFile);

    bool UpdateAudioFile(AudioFileDto audioFile);

    bool RemoveAudioFile(AudioFileDto audioFile);

    List<AudioFileDto> GetAnnouncements();

    /// <summary>
    /// Narrows the announcements to the given id list.
    /// </summary>
    List<AudioFileDto> GetAnnouncements(List<string> announcementIds);

    List<AudioFileDto> GetAnnouncementsWithPathAndLength();

    /// <summary>
    /// Looks an audio file up in the cache by id.
    /// </summary>
    bool TryGetAudioFile(string audioFileId, out AudioFileDto? audioFile);

    void ClearCache();
}

/*
 * Exposes announcement audio files, their folder tree, and play and stop actions on top of the
 * audio-file, audio-session and telemetry services. GetAnnouncementsWithRootFolder trims each
 * file's stored path, and both GetAnnouncements and GetAnnouncementFolders start from that list.
 * The folder tree is built by expanding every non-empty path into all of its prefix folders.
 * Playing and stopping go through the session service, record an hourly count in telemetry only on
 * success, and rethrow AudioSessionException as AnnouncementException.
 */
using Lannetor.Component.BFF.Aam.Announcements.Exceptions;
using Lannetor.Component.BFF.Aam.Announcements.Models;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.AudioSessions.Exceptions;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Lannetor.Component.Telemetry.Aggregation.AggregationTypes;

namespace Lannetor.Component.BFF.Aam.Announcements.Services;

public class AnnouncementsService : IAnnouncementsService
{
    private readonly IAudioFilesService _audioFilesService;

    private readonly IAudioSessionsService _audioSessionsService;

    private readonly ITelemetryService _telemetryService;

    public AnnouncementsService(IAudioFilesService audioFilesService, IAudioSessionsService audioSessionsService, ITelemetryService telemetryService)
    {
        _audioFilesService = audioFilesService;
        _audioSessionsService = audioSessionsService;
        _telemetryService = telemetryService;
    }

    /// <summary>
    /// Returns the trimmed announcements sorted by AudioFileDto's own ordering.
    /// </summary>
    public List<AudioFileDto> GetAnnouncements()
    {
        var announcements = GetAnnouncementsWithRootFolder();
        announcements.Sort();
        return announcements;
    }

    /// <summary>
    /// Files with an empty path sit at the root and add no folder. Each AddSubFolder call receives
    /// the folders collected so far, so a prefix shared by several files is added once. For
    /// example, "a" in both "a/b" and "a/c" appears only once.
    /// </summary>
    public List<AnnouncementFolderModel> GetAnnouncementFolders()
    {
        var announcements = GetAnnouncementsWithRootFolder();
        var folders = new List<AnnouncementFolderModel>();
        announcements.Where(announcement => !announcement.Path.IsEmpty()).ToList()
            .ForEach(announcement =>
            {
                folders.AddRange(AddSubFolder(announcement.Path, folders));
            });
        folders.Sort();
        return folders;
    }

    /// <summary>
    /// The session is registered with AddSession only after PlayAudioFilesAsync returns, and the
    /// counter rises by 1 only when both calls succeed. An AudioSessionException from either call
    /// is rethrown as AnnouncementException, with the original kept as the inner exception.
    /// </summary>
    public async Task<string> PlayAnnouncementsAsync(PlayAnnouncementsModel announcement, CancellationToken ct)
    {
        try
        {
            var session = await _audioSessionsService.PlayAudioFilesAsync(announcement.FileIds, announcement.Targets, announcement.Prio, announcement.Repeat, ct);
            _audioSessionsService.AddSession(session);
            _telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.PlayAnnouncement, TelemetryAggregationInterval.Hourly,
                new List<ITelemetryAggregation>() { new CountAggregation("NumberOfAnnouncementsPlayed", 1) }));
            return session.Id;
        }
        catch (AudioSessionException e)
        {
            throw new AnnouncementException($"Could not play announcement", e);
        }
    }

    /// <summary>
    /// Returns the id reported by DeleteSessionAsync, and telemetry counts a stop only if the
    /// delete does not throw.
    /// </summary>
    public async Task<string> StopAnnouncementAsync(string sessionId, CancellationToken ct)
    {
        try
        {
            var deletedSessionId = await _audioSessionsService.DeleteSessionAsync(sessionId, ct, true);
            _telemetryService.AggregateMessage(new TelemetryMessage(TelemetryMessageType.StopAnnouncement, TelemetryAggregationInterval.Hourly,
                new List<ITelemetryAggregation>() { new CountAggregation("NumberOfAnnouncementsStopped", 1) }));
            return deletedSessionId;
        }
        catch (AudioSessionException e)
        {
            throw new AnnouncementException($"Could not stop announcement with id {sessionId}.", e);
        }
    }

    /// <summary>
    /// Runs synchronously. It returns true when the lookup yields at least one file, and files
    /// holds the lookup result either way.
    /// </summary>
    public bool TryGetAudioFilesAsync(List<string> announcementIds, out List<AudioFileDto> files)
    {
        files = _audioFilesService.GetAnnouncements(announcementIds);
        return !files.IsEmpty();
    }

    public List<string> GetTargetIds(string audioSessionId)
    {
        return _audioSessionsService.GetTargetIds(audioSessionId);
    }

    /// <summary>
    /// Expands a slash-separated path into each of its prefix folders. For "a/b/c" it yields ids
    /// "a", "a/b" and "a/b/c" with parents null, "a" and "a/b". Any id already in addedFolders or
    /// in this call's own list is skipped.
    /// </summary>
    private static List<AnnouncementFolderModel> AddSubFolder(string path, List<AnnouncementFolderModel> addedFolders)
    {
        var folders = new List<AnnouncementFolderModel>();
        var subFolders = path.Split("/");
        for (var f = 1; f <= subFolders.Length; f++)
        {
            var folderPath = subFolders.Take(f).ToList();
            var folderId = string.Join("/", folderPath);
            if (!folders.Contains(folder => folder.Id == folderId) &&
                !addedFolders.Contains(folder => folder.Id == folderId))
            {
                // For f = 1 the parent prefix is empty, so the top-level folder gets a null Parent
                // rather than an empty string.
                var parentId = string.Join("/", folderPath.Take(f - 1));
                folders.Add(new AnnouncementFolderModel
                {
                    Id = folderId,
                    Name = folderPath.Last(),
                    Parent = parentId != "" ? parentId : null
                });
            }
        }
        return folders;
    }

    private List<AudioFileDto> GetAnnouncementsWithRootFolder()
    {
        return _audioFilesService.GetAnnouncements().Select(audioFile =>
        {
            // Drops the first and last characters of the stored path, so "/news/" becomes "news".
            // A one-character path such as "/" becomes empty and is then treated as the root by
            // GetAnnouncementFolders.
            var path = audioFile.Path.Length > 1 ? audioFile.Path[1..^1] : audioFile.Path[1..];
            // Builds a new DTO that copies only Id, Name, Length and Library next to the trimmed
            // path.
            return new AudioFileDto()
            {
                Id = audioFile.Id,
                Name = audioFile.Name,
                Length = audioFile.Length,
                Library = audioFile.Library,
                Path = path
            };
        }).ToList();
    }
}

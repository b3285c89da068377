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

public interface IAnnouncementsService
{
    List<AudioFileDto> GetAnnouncements();

    List<AnnouncementFolderModel> GetAnnouncementFolders();

    Task<string> PlayAnnouncementsAsync(PlayAnnouncementsModel announcement, CancellationToken ct);

    Task<string> StopAnnouncementAsync(string sessionId, CancellationToken ct);

    bool TryGetAudioFilesAsync(List<string> announcementIds, out List<AudioFileDto> files);

    List<string> GetTargetIds(string audioSessionId);
}

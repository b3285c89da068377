using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.BFF.Aam.Announcements.Models;

public class GetAnnouncementResponseModel
{
    public required List<AudioFileDto> Announcements { get; init; }

    public required List<AnnouncementFolderModel> AnnouncementFolders { get; init; }
}

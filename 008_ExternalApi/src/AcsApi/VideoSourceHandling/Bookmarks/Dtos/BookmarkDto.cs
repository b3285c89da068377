/*
 * Describes one camera bookmark by camera and bookmark identifiers, time, name and description.
 * The time is kept as a string and is not parsed here.
 */
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Bookmarks.Dtos
{
    public class BookmarkDto
    {
        public BookmarkDto(CameraIdDto cameraId, BookmarkIdDto bookmarkId, string time, string name, string description)
        {
            CameraId = cameraId;
            BookmarkId = bookmarkId;
            Time = time;
            Name = name;
            Description = description;
        }

        public CameraIdDto CameraId { get; }
        public BookmarkIdDto BookmarkId { get; }
        public string Time { get; }
        public string Name { get; }
        public string Description { get; }
    }
}

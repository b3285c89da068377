/*
 * Gives bookmark identifiers their own type while reusing IdDto for the id string.
 */
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;

namespace ExternalApi.AcsApi.VideoSourceHandling.Bookmarks.Dtos
{
    public class BookmarkIdDto : IdDto
    {
        public BookmarkIdDto(string id) : base(id)
        {
        }
    }
}

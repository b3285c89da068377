/*
 * Returns a bookmark with a flag telling whether the update was applied; both are set only by the
 * constructor.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Bookmarks
{
    [DataContract]
    public class UpdateBookmarkResultDto : Dto
    {
        public UpdateBookmarkResultDto(BookmarkDto bookmark, bool isBookmarkUpdated)
        {
            Bookmark = bookmark;
            IsBookmarkUpdated = isBookmarkUpdated;
        }

        [DataMember]
        public BookmarkDto Bookmark { get; private set; }

        [DataMember]
        public bool IsBookmarkUpdated { get; private set; }
    }
}

/*
 * Returns one batch of bookmarks and a flag telling whether the batch ends the result set.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.Bookmarks.Dtos
{
    public class GetBookmarksResponseDto
    {
        public GetBookmarksResponseDto(IList<BookmarkDto> bookmarks, bool containsLastResult)
        {
            Bookmarks = bookmarks;
            ContainsLastResult = containsLastResult;
        }

        public IList<BookmarkDto> Bookmarks { get; }
        public bool ContainsLastResult { get; }
    }
}

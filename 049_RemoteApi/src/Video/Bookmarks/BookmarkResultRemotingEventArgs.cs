/*
 * Delivers one batch of bookmarks found by a search, tagged with the search session's id. The list
 * is kept as passed, not copied, and both values are readonly fields marked for serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Bookmarks
{
    [DataContract]
    public class BookmarkResultRemotingEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly Guid searchSessionIdentifier;
        [DataMember]
        private readonly IList<BookmarkDto> bookmarks;

        public BookmarkResultRemotingEventArgs(Guid searchSessionIdentifier, IList<BookmarkDto> bookmarks)
        {
            this.searchSessionIdentifier = searchSessionIdentifier;
            this.bookmarks = bookmarks;
        }

        public IList<BookmarkDto> Bookmarks => bookmarks;

        public Guid SearchSessionIdentifier => searchSessionIdentifier;
    }
}

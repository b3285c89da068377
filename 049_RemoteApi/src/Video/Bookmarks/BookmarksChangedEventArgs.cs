/*
 * Announces a change to bookmarks: the kind of modification, the bookmarks to add or update, and
 * the int ids to delete. The lists are stored as passed and exposed read-only through getters. The
 * constructor's parameter names differ from the field names but map one to one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Bookmarks
{
    [DataContract]
    public class BookmarksChangedEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly ModificationType modification;
        [DataMember]
        private readonly IList<BookmarkDto> elementsToAddOrUpdate;
        [DataMember]
        private readonly IList<int> elementsToDelete;
        public ModificationType Modification
        {
            get { return modification; }
        }

        public BookmarksChangedEventArgs(ModificationType modification, IList<BookmarkDto> bookmarkToAddOrUpdate, IList<int> bookmarksToDelete)
        {
            this.modification = modification;
            elementsToAddOrUpdate = bookmarkToAddOrUpdate;
            elementsToDelete = bookmarksToDelete;
        }

        public IList<BookmarkDto> ElementsToAddOrUpdate
        {
            get { return elementsToAddOrUpdate; }
        }

        public IList<int> ElementsToDelete
        {
            get { return elementsToDelete; }
        }
    }
}

/*
 * Signals that the bookmark search with the given session id has stopped, passing the isCompleted
 * flag through unchanged. Both values are readonly fields marked for serialization and exposed
 * through getters.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Bookmarks
{
    [DataContract]
    public class BookmarkSearchStoppedRemotingEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly Guid searchSessionIdentifier;
        [DataMember]
        readonly bool isCompleted;

        public BookmarkSearchStoppedRemotingEventArgs(Guid searchSessionIdentifier, bool isCompleted)
        {
            this.searchSessionIdentifier = searchSessionIdentifier;
            this.isCompleted = isCompleted;
        }

        public Guid SearchSessionIdentifier => searchSessionIdentifier;

        public bool IsCompleted => isCompleted;
    }
}

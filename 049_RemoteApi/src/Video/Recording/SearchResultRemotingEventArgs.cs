/*
 * Server event delivering a batch of recordings for the search session SessionId, together with
 * MaxPossibleNumberOfBlocks and SearchResultLimit. All values are fixed at construction.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class SearchResultRemotingEventArgs : ServerEventArgs
    {
        public SearchResultRemotingEventArgs(Guid sessionId, ICollection<RecordingDto> recordings, int maxPossibleNumberOfBlocks, int searchResultLimit)
        {
            SessionId = sessionId;
            // Stores the caller's collection itself, not a copy, so later changes to it show
            // through, and a null stays null.
            Recordings = recordings;
            MaxPossibleNumberOfBlocks = maxPossibleNumberOfBlocks;
            SearchResultLimit = searchResultLimit;
        }

        [DataMember]
        public Guid SessionId { get; private set; }

        [DataMember]
        public ICollection<RecordingDto> Recordings { get; private set; }

        [DataMember]
        public int MaxPossibleNumberOfBlocks { get; private set; }

        [DataMember]
        public int SearchResultLimit { get; private set; }
    }
}

/*
 * Server event saying that the search session SessionId has stopped, with a SearchStoppedStatus
 * and the same block count and result limit as SearchResultRemotingEventArgs. The data members are
 * the private readonly fields, so the serializer writes them directly and the properties only read
 * them.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class SearchStoppedRemotingEventArgs : ServerEventArgs
    {
        public SearchStoppedRemotingEventArgs(Guid sessionId, SearchStoppedStatus status, int maxPossibleNumberOfBlocks, int searchResultLimit)
        {
            this.sessionId = sessionId;
            this.status = status;
            this.maxPossibleNumberOfBlocks = maxPossibleNumberOfBlocks;
            this.searchResultLimit = searchResultLimit;
        }

        public Guid SessionId
        {
            get { return this.sessionId; }
        }

        public SearchStoppedStatus Status
        {
            get { return this.status; }
        }

        public int SearchResultLimit
        {
            get { return this.searchResultLimit; }
        }

        public int MaxPossibleNumberOfBlocks
        {
            get { return this.maxPossibleNumberOfBlocks; }
        }

        /// <summary>
        /// With no Name on DataMember, each field name is the contract member name, so renaming a
        /// field changes what is sent.
        /// </summary>
        [DataMember]
        private readonly Guid sessionId;

        [DataMember]
        private readonly SearchStoppedStatus status;

        [DataMember]
        private readonly int maxPossibleNumberOfBlocks;

        [DataMember]
        private readonly int searchResultLimit;
    }
}

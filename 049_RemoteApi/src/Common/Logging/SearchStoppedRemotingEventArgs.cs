/*
 * Server event that marks the end of a search for the given session. Its flag tells whether the
 * search completed.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class SearchStoppedRemotingEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly Guid sessionId;

        /// <summary>
        /// Set only through the constructor; the session id ties this event to the matching
        /// StartSearch call.
        /// </summary>
        [DataMember]
        private readonly bool isCompleted;

        public SearchStoppedRemotingEventArgs(Guid sessionId, bool isCompleted)
        {
            this.sessionId = sessionId;
            this.isCompleted = isCompleted;
        }

        public Guid SessionId
        {
            get { return sessionId; }
        }

        public bool IsCompleted 
        {
            get { return isCompleted; }
        }
    }
}

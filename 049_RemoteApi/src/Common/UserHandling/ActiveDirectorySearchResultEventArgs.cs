#region Import Directives
using System;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common.UserHandling
{
    /// <summary>
    /// A search event containing information about one 
    /// AD search result entry. 
    /// </summary>
    [DataContract]
    public class ActiveDirectorySearchResultEventArgs : ServerEventArgs
    {
        /// <summary>
        /// The private fields are the data members. The read-only properties expose them without
        /// setters.
        /// </summary>
        [DataMember]
        private ActiveDirectoryUserDBInfoDto activeDirectoryResult;
        [DataMember]
        private string activeDirectoryPath;
        /// <summary>
        /// True when the Active Directory credentials used for search and login were wrong.
        /// </summary>
        [DataMember]
        private bool hasDomainError;
        /// <summary>
        /// Counts the whole search, while each event carries a single entry.
        /// </summary>
        [DataMember]
        private readonly int totalCount;
        /// <summary>
        /// Lets a client match events to its own request when several searches run at once.
        /// </summary>
        [DataMember]
        private readonly Guid sessionId;
        /// <summary>
        /// Marks the last event of a search session.
        /// </summary>
        [DataMember]
        private bool isFinalResult;

        /// <summary>
        /// The constructor of <see cref="ActiveDirectorySearchResultEventArgs"/>.
        /// </summary>
        public ActiveDirectorySearchResultEventArgs(ActiveDirectoryUserDBInfoDto activeDirectoryResult, int totalCount, Guid sessionId, bool isFinalResult, bool hasDomainError, string activeDirectoryPath)
        {
            // The base ServerEventArgs constructor has already set ServerId from Dto.ServerGuid.
            this.activeDirectoryResult = activeDirectoryResult;
            this.hasDomainError = hasDomainError;
            this.totalCount = totalCount;
            this.sessionId = sessionId;
            this.isFinalResult = isFinalResult;
            this.activeDirectoryPath = activeDirectoryPath;
        }

        /// <summary>
        /// Result, one user or group from Active Directory search with info specified by its properties
        /// </summary>
        public ActiveDirectoryUserDBInfoDto ActiveDirectoryResult
        {
            get { return activeDirectoryResult; }
        }

        /// <summary>
        /// Total number of search results in current search
        /// </summary>
        public int TotalCount
        {
            get { return totalCount; }
        }

        /// <summary>
        /// The id/Guid of the search request made, could be used to separate concurrent searches made from same client
        /// </summary>
        public Guid SessionId
        {
            get { return sessionId; }
        }

        /// <summary>
        /// True for final search result, false otherwise.
        /// </summary>
        public bool IsFinalResult
        {
            get { return isFinalResult; }
        }

        /// <summary>
        /// True if Actve Directory credentials used for search and login was incorrect, false otherwise.
        /// </summary>
        public bool HasDomainError
        {
            get { return hasDomainError; }
        }

        public string ActiveDirectoryPath
        {
            // Returned exactly as given to the constructor.
            get { return activeDirectoryPath; }
        }
    }
}

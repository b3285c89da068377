/*
 * Immutable row model for one event search hit, one per partial result received from a server. The
 * view model builds it from a transfer object, and its OccurrenceUtc is the time the timeline
 * jumps to when the user goes to the hit.
 */
using System;

namespace Client.Recordings.EventSearch.Private
{
    internal class EventSearchResultModel
    {
        public EventSearchResultModel(DateTime occurrenceUtc, string transactionType, string transactionId, string transactionSalesperson, string transactionSourceName, string serverName)
        {
            OccurrenceUtc = occurrenceUtc;
            TransactionType = transactionType;
            TransactionId = transactionId;
            TransactionSalesperson = transactionSalesperson;
            TransactionSourceName = transactionSourceName;
            ServerName = serverName;
        }

        /// <summary>
        /// GoToResult passes this UTC value unchanged to the timeline position action, so it must
        /// stay in UTC.
        /// </summary>
        public DateTime OccurrenceUtc { get; private set; }

        public string TransactionType { get; private set; }

        public string TransactionId { get; private set; }

        public string TransactionSalesperson { get; private set; }

        public string TransactionSourceName { get; private set; }

        /// <summary>
        /// Shows which server reported the hit; the side bar hides this column unless more than one
        /// server is known.
        /// </summary>
        public string ServerName { get; private set; }
    }
}

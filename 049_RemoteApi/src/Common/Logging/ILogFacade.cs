/*
 * Service contract for the log: add user-triggered entries singly or in batches, start or cancel a
 * search over a time range, and read or write the delete-log interval.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace WindowsClientApi.Common.Logging
{
    [ServiceContract]
    [Acm]
    public interface ILogFacade
    {
        [OperationContract]
        void AddUserTriggedEntry(DateTime timestamp, int? loggedObjectId, LogType logType, params object[] args);
        
        [OperationContract]
        void AddUserTriggedEntryAsync(DateTime timestamp, int? loggedObjectId, LogType logType, params object[] args);
        
        [OperationContract]
        void AddUserTriggedEntriesAsync(IList<AddLogObjectDto> entries);

        /// <summary>
        /// Returns nothing, so results must reach the caller another way; the result and stop event
        /// args in this namespace carry a matching session id.
        /// </summary>
        [OperationContract]
        void StartSearch(DateTime startTime, DateTime endTime, Guid sessionId);

        /// <summary>
        /// Takes the same session id that was passed to StartSearch.
        /// </summary>
        [OperationContract]
        void CancelSearch(Guid sessionId);

        [OperationContract]
        void SetDeleteLogInterval(DeleteLogIntervalDto logInterval);

        [OperationContract]
        DeleteLogIntervalDto GetDeleteLogInterval();
    }
}

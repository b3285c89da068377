#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common.AlarmHandling;

#endregion

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    [DataContract]
    public class LogEntryDtoEventArgs : ServerEventArgs
    {
        /// <summary>
        /// The serializer fills readonly fields on receipt, so they need no setter.
        /// </summary>
        [DataMember]
        private readonly LogObjectDto logEntry;

        /// <summary>
        /// The entry is stored as given and may be null.
        /// </summary>
        public LogEntryDtoEventArgs(LogObjectDto logEntry)
        {
            this.logEntry = logEntry;
        }

        public LogObjectDto LogEntry
        {
            get
            {
                return this.logEntry;
            }
        }

        [DataMember]
        private readonly LogDto entry;

        /// <summary>
        /// A new entry of the log (audit, event or alarm).
        /// </summary>
        public LogEntryDtoEventArgs(LogDto entry)
        {
            this.entry = entry;
        }

        public LogDto Entry
        {
            get
            {
                return this.entry;
            }
        }
    }

    /// <summary>
    /// The log result event args.
    /// </summary>
    [DataContract]
    public class LogResultRemotingEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Identifies the search session. SearchStoppedRemotingEventArgs carries the same kind of
        /// id, so a receiver can match results to the stop event.
        /// </summary>
        [DataMember]
        private readonly Guid sessionId;

        [DataMember]
        private readonly IList<LogObjectDto> logs;

        [DataMember]
        private readonly IList<AlarmDto> alarms;

        /// <summary>
        /// Set by the sender and not checked against the counts of logs or alarms sent here.
        /// </summary>
        [DataMember]
        private readonly int expectedTotalCount;

        /// <summary>
        /// Initializes a new instance of LogResultRemotingEventArgs.
        /// </summary>
        /// <param name="sessionId">
        /// The session id.
        /// </param>
        /// <param name="alarms">
        /// The alarms.
        /// </param>
        /// <param name="logs">
        /// The log list.
        /// </param>
        /// <param name="expectedTotalCount">
        /// The expected total count.
        /// </param>
        public LogResultRemotingEventArgs(
            Guid sessionId, IList<AlarmDto> alarms, IList<LogObjectDto> logs, int expectedTotalCount)
        {
            // The lists are stored by reference, not copied. Readonly fixes only the reference, so
            // their contents can still change, and either list may be null or empty.
            this.sessionId = sessionId;
            this.alarms = alarms;
            this.logs = logs;
            this.expectedTotalCount = expectedTotalCount;
        }

        /// <summary>
        /// Gets Logs.
        /// </summary>
        public IList<LogObjectDto> Logs
        {
            get
            {
                return this.logs;
            }
        }

        /// <summary>
        /// Gets Alarms.
        /// </summary>
        public IList<AlarmDto> Alarms
        {
            get
            {
                return this.alarms;
            }
        }

        /// <summary>
        /// Gets SessionId.
        /// </summary>
        public Guid SessionId
        {
            get
            {
                return this.sessionId;
            }
        }

        /// <summary>
        /// Gets ExpectedTotalCount.
        /// </summary>
        public int ExpectedTotalCount
        {
            get { return this.expectedTotalCount; }
        }
    }

    [DataContract]
    public class SearchStoppedRemotingEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Value for mapping to database entity
        /// </summary>
        [DataMember]
        private readonly Guid sessionId;

        [DataMember]
        private readonly bool isCompleted;

        /// <summary>
        /// Initializes a new instance of SearchStoppedRemotingEventArgs.
        /// </summary>
        /// <param name="sessionId">
        /// The session id.
        /// </param>
        /// <param name="isCompleted">
        /// If the search completed successfully or not
        /// </param>
        public SearchStoppedRemotingEventArgs(Guid sessionId, bool isCompleted)
        {
            // No check ties the session id to a known search; any Guid is accepted.
            this.sessionId = sessionId;
            this.isCompleted = isCompleted;
        }

        /// <summary>
        /// Gets SessionId.
        /// </summary>
        public Guid SessionId
        {
            get
            {
                return sessionId;
            }
        }

        /// <summary>
        /// Gets IsCompleted.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
        }
    }
}

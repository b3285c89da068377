/*
 * Server event that delivers one batch of search results for the session named by sessionId. A
 * batch holds log entries and alarms side by side, along with an expected total count. All values
 * are fixed after construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common.AlarmHandling;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class LogResultRemotingEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly Guid sessionId;

        [DataMember]
        private readonly IList<LogObjectDto> logs;

        [DataMember]
        private readonly IList<AlarmDto> alarms;

        /// <summary>
        /// Stored as given; nothing here compares it with the sizes of logs or alarms.
        /// </summary>
        [DataMember]
        private readonly int expectedTotalCount;

        /// <summary>
        /// Alarms come before logs in the parameter list; both lists are stored by reference, not
        /// copied.
        /// </summary>
        public LogResultRemotingEventArgs(Guid sessionId, IList<AlarmDto> alarms, IList<LogObjectDto> logs, int expectedTotalCount)
        {
            this.sessionId = sessionId;
            this.alarms = alarms;
            this.logs = logs;
            this.expectedTotalCount = expectedTotalCount;
        }

        public IList<LogObjectDto> Logs
        {
            get { return logs; }
        }

        public IList<AlarmDto> Alarms
        {
            get { return alarms; }
        }

        public Guid SessionId
        {
            get { return sessionId; }
        }

        public int ExpectedTotalCount
        {
            get { return expectedTotalCount; }
        }
    }
}

/*
 * Server event that carries a single log entry, set once through the constructor and exposed
 * read-only.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class LogEntryDtoEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly LogObjectDto logEntry;

        public LogEntryDtoEventArgs(LogObjectDto logEntry)
        {
            this.logEntry = logEntry;
        }

        public LogObjectDto LogEntry { get { return logEntry; } }
    }
}

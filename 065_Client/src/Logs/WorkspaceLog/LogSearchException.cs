/*
 * Wraps an underlying exception together with a message, as a distinct type for log search
 * failures.
 */
using System;

namespace Client.Logs.WorkspaceLog
{
    public class LogSearchException : Exception
    {
        public LogSearchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

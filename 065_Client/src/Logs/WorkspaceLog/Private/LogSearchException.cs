/*
 * Exception used when a log search cannot start, wrapping the communication error behind it.
 */
using System;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogSearchException : Exception
    {
        public LogSearchException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

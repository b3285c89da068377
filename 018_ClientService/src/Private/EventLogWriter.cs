/*
 * Routes log messages according to how the process runs. When started interactively they go to the
 * shared Log facility, with the caller's member, file and line filled in by the compiler. When
 * running as a service they are written to the Windows event log under the service name. Debug
 * messages reach the event log only in debug builds.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ClientService.Private
{
    using Telvonex.Core.Logging;

    internal static class EventLogWriter
    {
        public static void Info(string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (System.Environment.UserInteractive)
            {
                Log.Info(text, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
                return;
            }

            WriteSystemEntry(text, EventLogEntryType.Information);
        }

        /// <summary>
        /// Interactive runs pass debug text to Log.Info rather than a debug level, while service
        /// runs drop it unless Build.IsDebug is set.
        /// </summary>
        public static void Debug(string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (System.Environment.UserInteractive)
            {
                Log.Info(text, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
                return;
            }

            if (Build.IsDebug)
            {
                WriteSystemEntry("DEBUG: " + text, EventLogEntryType.Information);
            }
        }

        public static void Warn(string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (System.Environment.UserInteractive)
            {
                Log.Warn(text, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
                return;
            }

            WriteSystemEntry(text, EventLogEntryType.Warning);
        }

        public static void Error(string text, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (System.Environment.UserInteractive)
            {
                Log.Error(text, memberName: memberName, sourceFilePath: sourceFilePath, sourceLineNumber: sourceLineNumber);
                return;
            }

            WriteSystemEntry(text, EventLogEntryType.Error);
        }

        private static void WriteSystemEntry(string text, EventLogEntryType eventType)
        {
            // The event source must already be registered; if it is missing, the message is
            // dropped silently and no exception is raised.
            if (EventLog.SourceExists(Service.NameOfService) && !System.Environment.UserInteractive)
            {
                EventLog.WriteEntry(Service.NameOfService, text, eventType);
            }
        }
    }
}

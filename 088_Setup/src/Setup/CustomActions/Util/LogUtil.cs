/*
 * Session logging helpers that send every line through a replaceable static Logger delegate. An
 * optional Scope prefix is shared by every caller in the process.
 */
using System;
using WixToolset.Dtf.WindowsInstaller;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.Util
{
    internal static class LogUtil
    {
        public delegate void Log(Session session, string message);

        public static Log Logger { get; set; } = (session, message) => session.Log(message);
        public static string Scope { get; set; }

        public static void ConfigureLogger(Log logger = null, string scope = null)
        {
            // A null logger keeps the current delegate, but the scope is always overwritten.
            // Calling with no arguments therefore clears the prefix.
            Logger = logger ?? Logger;
            Scope = scope;
        }

        public static void WriteLog(this Session session, string message)
        {
            var formattedScope = Scope != null ? $"{Scope}: " : string.Empty;

            // Splits only on Environment.NewLine and drops empty pieces. For example, "a\r\n\r\nb"
            // produces two log calls, "a" and "b".
            var lines = message.Split(new[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                Logger(session, $"{formattedScope}{line}");
            }
        }

        public static void LogAsControlEvent(this Session session, string message)
        {
            session["LOGOUTPUT"] = message;
        }
    }
}

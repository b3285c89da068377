using System;

namespace Telvonex.ClientCommunication.Connection
{
    public static class WcfDefaultValues
    {
        /// <summary>
        /// The session timeout while a debugger is attached, long enough that a session does not expire while
        /// execution waits on a breakpoint.
        /// </summary>
        public static readonly TimeSpan DebugSessionTimeout = TimeSpan.FromHours(1);
    }
}

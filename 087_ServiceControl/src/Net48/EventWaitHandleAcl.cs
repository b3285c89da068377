#if NETFRAMEWORK
// Stands in for System.Threading.EventWaitHandleAcl (.NET 5+) on net48, for ApplicationShutdownService: the
// .NET Framework EventWaitHandle constructor takes the security object itself.
namespace System.Threading
{
    using System.Security.AccessControl;

    internal static class EventWaitHandleAcl
    {
        public static EventWaitHandle Create(bool initialState, EventResetMode mode, string name, out bool createdNew, EventWaitHandleSecurity eventSecurity)
        {
            return new EventWaitHandle(initialState, mode, name, out createdNew, eventSecurity);
        }
    }
}
#endif

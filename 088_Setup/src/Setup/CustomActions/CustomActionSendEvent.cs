/*
 * Signals named events in the Global namespace, one for the client and one for service control, by
 * opening each existing event and calling Set.
 */
using System.Threading;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionSendEvent
    {
        private const string GlobalExitClientEvent = @"Global\d1dfc473-0243-40b5-be79-fdf652b3c9e1";
        private const string GlobalExitServiceControlEvent = @"Global\74CEE5A4-8BAB-486b-8F32-02B0B52FC787";

        [CustomAction]
        public static ActionResult SendGlobalExitServiceControlEvent(Session session)
        {
            return SendEvent(session, GlobalExitServiceControlEvent);
        }

        [CustomAction]
        public static ActionResult SendGlobalExitClientEvent(Session session)
        {
            return SendEvent(session, GlobalExitClientEvent);
        }

        private static ActionResult SendEvent(Session session, string eventName)
        {
            // TryOpenExisting never creates the event, so when no process has created it the
            // action logs and returns Failure.
            if (EventWaitHandle.TryOpenExisting(eventName, out var eventWaitHandle))
            {
                eventWaitHandle.Set();
            }
            else
            {
                session.Log($"Failed to send event: '{eventName}'");
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    }
}

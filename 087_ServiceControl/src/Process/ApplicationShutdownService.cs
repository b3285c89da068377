/*
 * Lets another process close this application by signalling a named system event. Start creates or
 * opens the event, granting full control to authenticated users, and registers a one-shot
 * thread-pool wait on it. When the event is set, the callback asks the WPF application to shut
 * down on its dispatcher. It then force-exits the process after a short delay.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace ServiceControl.Process
{
    [SingleInstance]
    public class ApplicationShutdownService : IApplicationShutdownService
    {
        private readonly string eventName;

        public ApplicationShutdownService(string eventName) => this.eventName = eventName;

        public void Start()
        {
            var eventHandle = EventWaitHandleAcl.Create(false, EventResetMode.ManualReset, eventName, out _,
                CreateEventSecurityObject());
            // The timeout is infinite and executeOnlyOnce is true, so the callback runs once, and
            // only when the event is signalled.
            ThreadPool.RegisterWaitForSingleObject(eventHandle, OnShutdownRequested, null,
                Timeout.Infinite, true);
        }

        private static EventWaitHandleSecurity CreateEventSecurityObject()
        {
            var rule =
                new EventWaitHandleAccessRule(
                    new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null)
                        .Translate(typeof(NTAccount)).ToString(),
                    EventWaitHandleRights.FullControl,
                    AccessControlType.Allow);

            var securityObject = new EventWaitHandleSecurity();
            securityObject.AddAccessRule(rule);

            return securityObject;
        }

        private static void OnShutdownRequested(object state, bool timedout)
        {
            Log.Info("Application shutdown requested via WaitEventHandle");
            var app = Application.Current;
            app?.Dispatcher?.BeginInvoke(new Action(() => app.Shutdown()), DispatcherPriority.Send);
            // Holds the thread-pool thread for 1500 ms so the dispatched Shutdown can run before
            // Environment.Exit ends the process regardless.
            Task.Delay(1500).Wait();
            Environment.Exit(0);
        }
    }
}

using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Client.Application.ApplicationShutdown.Private;

/// <summary>
/// Lets another process (another client instance, the setup) close this client by setting a
/// named event; the programs pass the global event name through the Func factory.
/// </summary>
[SingleInstance]
internal class ApplicationShutdownService : IApplicationShutdownService
{
    private readonly string eventName;

    public ApplicationShutdownService(string eventName) => this.eventName = eventName;

    /// <summary>
    /// The registration is one-shot, so only the first signal is handled. The handle stays open
    /// for the life of the process.
    /// </summary>
    public void Start()
    {
        var eventHandle = new EventWaitHandle(false, EventResetMode.ManualReset, eventName, out _,
            CreateEventSecurityObject());
        ThreadPool.RegisterWaitForSingleObject(eventHandle, OnShutdownRequested, null,
            Timeout.Infinite, true);
    }

    /// <summary>
    /// Authenticated users get full control, so a process under another account can open and
    /// set the event.
    /// </summary>
    private static EventWaitHandleSecurity CreateEventSecurityObject()
    {
        var rule = new EventWaitHandleAccessRule(
            new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
            EventWaitHandleRights.FullControl,
            AccessControlType.Allow);

        var securityObject = new EventWaitHandleSecurity();
        securityObject.AddAccessRule(rule);

        return securityObject;
    }

    /// <summary>
    /// Shutdown is queued at the highest dispatcher priority. After 1.5 seconds the process
    /// exits with code 0 whether or not the shutdown has finished.
    /// </summary>
    private static void OnShutdownRequested(object state, bool timedOut)
    {
        Log.Info("Application shutdown requested via WaitEventHandle");
        var app = System.Windows.Application.Current;
        app?.Dispatcher?.BeginInvoke(new Action(() => app.Shutdown()), DispatcherPriority.Send);
        Task.Delay(1500).Wait();
        Environment.Exit(0);
    }
}

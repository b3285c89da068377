/*
 * Runs a recording engine inside a console process until a console control event or the service's
 * own completion ends it. Main builds the engine, hands it to the service, registers a Kernel32
 * console control handler, starts the service and polls. The handler sets a shared flag and event
 * to wake the poll loop. For close, logoff and shutdown it blocks until Main signals that the
 * service has stopped.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using Telvonex.BRIVIDOR.RecordingEngineAMP;
using Telvonex.BRIVIDOR.RecordingEngineService;
using Telvonex.Core.Logging;

namespace Telvonex.BrividorRecordingService
{
    public class BrividorRecordingEngineBundle
    {
        public static void Main(string[] args)
        {
            RecordingEngine engine = new RecordingEngine();
            RecordingEngineService recordingEngineService = new RecordingEngineService(2000);
            // On failure Main returns before any handler is registered or the service is started.
            if (!recordingEngineService.SetEngine(engine))
            {
                Log.Error("Couldn't set engine in RecordingEngineService, exiting");
                Console.WriteLine("ERROR: Couldn't set engine in RecordingEngineService, exiting");
                return;
            }

            // Kept in a static field so the delegate stays reachable while native code holds a
            // pointer to it.
            ctrlHandler = new HandlerRoutine(ConsoleCtrlCheck);
            NativeMethods.SetConsoleCtrlHandler(ctrlHandler, true);
            recordingEngineService.Start(false);

            // Polled every five seconds, so service completion can take up to that long to act
            // on; a stop request wakes the loop at once.
            while (!userRequestExit && !recordingEngineService.IsDone())
            {
                Console.WriteLine("{0}, Running...", DateTime.Now);
                exitRequested.WaitOne(5000);
            }

            // Reached whether the loop ended by request or by IsDone; setting serviceStopped
            // afterwards releases any handler waiting below.
            recordingEngineService.Stop(false);
            serviceStopped.Set();
            Console.WriteLine("Stopped");
        }

        /// <summary>
        /// Values mirror the Windows control codes, which skip 3 and 4, so logoff is pinned to 5
        /// and shutdown follows as 6.
        /// </summary>
        public enum CtrlTypes
        {
            CtrlCEvent = 0,
            CtrlBreakEvent,
            CtrlCloseEvent,
            CtrlLogoffEvent = 5,
            CtrlShutdownEvent
        }

        /// <summary>
        /// Written on the handler's thread and read by the Main loop condition.
        /// </summary>
        static bool userRequestExit;

        static readonly ManualResetEvent exitRequested = new ManualResetEvent(false);

        static readonly ManualResetEvent serviceStopped = new ManualResetEvent(false);

        static HandlerRoutine ctrlHandler;

        public delegate bool HandlerRoutine(CtrlTypes ctrlType);

        /// <summary>
        /// Called on a thread the system creates; returning true marks the event handled, so the
        /// default handler does not terminate the process.
        /// </summary>
        private static bool ConsoleCtrlCheck(CtrlTypes ctrlType)
        {
            switch (ctrlType)
            {
                case CtrlTypes.CtrlCEvent:
                    userRequestExit = true;
                    Console.WriteLine("CTRL+C");
                    break;

                case CtrlTypes.CtrlBreakEvent:
                    userRequestExit = true;
                    Console.WriteLine("CTRL+BREAK");
                    break;

                case CtrlTypes.CtrlCloseEvent:
                    userRequestExit = true;
                    Console.WriteLine("Program being closed");
                    break;

                case CtrlTypes.CtrlLogoffEvent:
                case CtrlTypes.CtrlShutdownEvent:
                    userRequestExit = true;
                    Console.WriteLine("User is logging off");
                    break;

            }

            // For an unlisted type the flag stays false, so the loop wakes, re-checks and keeps
            // running.
            exitRequested.Set();
            if (ctrlType == CtrlTypes.CtrlCloseEvent || ctrlType == CtrlTypes.CtrlLogoffEvent
                || ctrlType == CtrlTypes.CtrlShutdownEvent)
            {
                // The process ends once this returns, so hold it until the service has stopped.
                serviceStopped.WaitOne();
            }

            return true;
        }
    }

    internal class NativeMethods
    {
        [DllImport("Kernel32", EntryPoint = "SetConsoleCtrlHandler")]
        internal static extern bool SetConsoleCtrlHandler(BrividorRecordingEngineBundle.HandlerRoutine handler, bool add);
    }
}

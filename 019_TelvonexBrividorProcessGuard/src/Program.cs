/*
 * Reads process IDs from the command line, monitors the first and registers the rest for killing,
 * then waits until the registered processes are gone. Parsing failures print an error and return,
 * while an unknown ID is logged and the exception rethrown. After Initialize, the main thread
 * polls every five seconds. The program ends either through the watchdog's exit handler or when
 * all registered processes have exited.
 */
using System;
using System.Threading;

namespace Telvonex.Brividor.ProcessGuard
{
    class Program
    {
        static void Main(string[] args)
        {
            // At least one monitored ID and one ID to kill are needed; for example "1200 1300
            // 1400" monitors 1200 and registers 1300 and 1400.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Two or more arguments expected. Process terminating.");
                return;
            }

            var watchDog = new ProcessWatchdog();

            if (int.TryParse(args[0], out var processId))
            {
                try
                {
                    watchDog.MonitoredProcess = System.Diagnostics.Process.GetProcessById(processId);
                }
                catch (Exception)
                {
                    Console.Error.WriteLine($"GetProcessById with argument: {processId} " +
                                            "threw an exception. Process terminating");
                    throw;
                }


            }
            else
            {
                Console.Error.WriteLine($"Failed to parse initial cmd argument: {args[0]}. " + 
                                        "Process terminating");
                return;
            }
                
            // Any non-numeric argument stops the program before Initialize, so no watch is set up.
            for (var i = 1; i < args.Length; i++)
            {
                if (int.TryParse(args[i], out processId))
                {
                    try
                    {
                        watchDog.ProcessesToKill.Add(System.Diagnostics.Process.GetProcessById(processId));
                    }
                    catch (Exception)
                    {
                        Console.Error.WriteLine($"GetProcessById with argument: {processId} " +
                                                "threw an exception. Process terminating");
                        throw;
                    }
                }
                else
                {
                    Console.Error.WriteLine("Failed to parse cmd argument "+
                                            $" with index {i}: {args[i]}. "+
                                            "Process terminating");
                    return;
                }
            }

            watchDog.Initialize();

            while (true)
            {
                // Breaking here lets Main return while the monitored process may still be running.
                if (watchDog.HasRegisteredProcessesTerminated())
                {
                    break;
                }
                Thread.Sleep(5000);
            }
        }
    }
}

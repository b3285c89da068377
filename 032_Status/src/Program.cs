/*
 * Reports whether one named Windows service is running through the process exit code: 0 when
 * running, 1 in any other state.
 */
using System;
using System.ServiceProcess;

namespace Status
{
    class Program
    {
        static int Main(string[] args)
        {
            using (ServiceController sc = new ServiceController("PribeVoLicensePlateService"))
            {
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    Environment.ExitCode = 0;
                    // Environment.Exit ends the process here, so the return below is never
                    // reached.
                    Environment.Exit(Environment.ExitCode);
                    return Environment.ExitCode;
                }
                else
                {
                    Environment.ExitCode = 1;
                    Environment.Exit(Environment.ExitCode);
                    return Environment.ExitCode;
                }
            }
        }
    }
}

/*
 * Wraps starting, stopping and restarting a ServiceController so that each reports success as a
 * bool. Restart stops through ServiceHelper and polls until the service reports Stopped before
 * starting it again.
 */
namespace AcsServiceControlConsole;

using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using Telvonex.Core.Logging;
using CA.Core.ServerProcess;

public static class Service
{
    private static readonly TimeSpan MaxWaitForStoppingService = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan PollIntervalStopping = TimeSpan.FromMilliseconds(200);

    public static bool Start(ServiceController service)
    {
        try
        {
        // This sends the start request without waiting for Running. InvalidOperationException and
        // Win32Exception are logged and become false.
        service.Start();
        return true;
    }
        catch (System.InvalidOperationException ex)
        {
            Log.Warn("Error when starting service. {0}", ex);
            return false;
    }
        catch (Win32Exception ex)
        {
            Log.Warn("Error when starting service. {0}", ex);
            return false;
        }
    }

    public static bool Stop(ServiceController service)
    {
        return ServiceHelper.StopService(service);
    }

    public static bool Restart(ServiceController service)
    {
        if (!Stop(service))
        {
            return false;
        }

        // 30 s / 200 ms gives 150. Because index is compared before it is incremented, the wait
        // gives up after 152 sleeps, about 30.4 seconds, and the service is not started.
        long fPollCount = MaxWaitForStoppingService.Ticks / PollIntervalStopping.Ticks;
        int index = 0;
        // A new controller is made on each pass because ServiceController caches Status until
        // Refresh is called.
        while (new ServiceController(service.ServiceName).Status != ServiceControllerStatus.Stopped)
        {
            Thread.Sleep(PollIntervalStopping);
            if (index++ > fPollCount)
            {
                return false;
            }
        }

        return Start(service);
    }
}

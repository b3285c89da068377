/*
 * Checks, stops and starts a named Windows service through ServiceHelper lookups. Each method gets
 * its own ServiceController and disposes it when the method ends. Because the blocking work is
 * awaited inside the method, the controller stays alive until that work finishes. A service that
 * cannot be found logs a warning and yields false. Stopping and starting run on the thread pool
 * through Task.Run.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CA.Core.ServerProcess;

namespace DatabaseMaintainerConsole;

internal static class ServiceControlService
{
    public static bool IsServiceRunning(string productName)
    {
        using var service = ServiceHelper.GetService(productName);
        if (service is null)
        {
            Log.Warn("Can't find the service");
            return false;
        }

        var controllerStatus = service.Status;
        // StartPending counts as running, so callers treat a service that is still starting as one
        // to stop and later restart.
        return controllerStatus is ServiceControllerStatus.Running or ServiceControllerStatus.StartPending;
    }

    public static async Task<bool> StopServiceAsync(string productName)
    {
        using var service = ServiceHelper.GetService(productName);
        if (service is null)
        {
            Log.Warn("Can't find the service");
            return false;
        }

        // The stop outcome comes entirely from ServiceHelper.StopService; this method adds no
        // timeout of its own.
        return await Task.Run(() => ServiceHelper.StopService(service));
    }

    public static async Task<bool> StartServiceAsync(string productName, TimeSpan timeout)
    {
        using var service = ServiceHelper.GetService(productName);
        if (service is null)
        {
            Log.Warn("Can't find the service");
            return false;
        }

        return await Task.Run(() =>
        {
            try
            {
                var controllerStatus = service.Status;
                // Start is skipped if the service is already running or starting, but the code
                // below still waits for Running in both cases.
                if (controllerStatus != ServiceControllerStatus.Running &&
                    controllerStatus != ServiceControllerStatus.StartPending)
                {
                    Log.Info("Starting the service.");
                    service.Start();
                }
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException - Thrown when accessing the properties and the service is not installed
                return false;
            }
            catch (Win32Exception)
            {
                // Win32Exception – Thrown when accessing the properties and the service can not be reached
                return false;
            }

            try
            {
                Log.Info("Waiting for the service start.");
                // Waits until the status is Running or the timeout passes. With the 180-second
                // timeout from the caller, a service still starting after three minutes yields
                // false.
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                Log.Info("The service reporting running state.");
                return true;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
        });
    }
}

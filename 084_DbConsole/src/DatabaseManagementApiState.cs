/*
 * Reports whether the Windows service named in AcsServiceIsRunning is installed and currently
 * running. On any other OS, IsAvailable throws PlatformNotSupportedException instead of returning
 * false.
 */
using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace DbConsole;

internal class DatabaseManagementApiState : IDatabaseManagementApiState {
    public bool IsAvailable() {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
            throw new PlatformNotSupportedException();
        }

        return AcsServiceIsRunning();
    }

    [SupportedOSPlatform("windows")]
    private static bool AcsServiceIsRunning() {
        ServiceController? service = GetWindowsService("PribeVo");
        if (service == null) {
            return false;
        }

        return service.Status == ServiceControllerStatus.Running;
    }

    [SupportedOSPlatform("windows")]
    private static ServiceController? GetWindowsService(string serviceName) {
        try {
            ServiceController? service = new(serviceName);
            // The ServiceController constructor does not check that the service exists, but
            // reading DisplayName does. An unknown service throws there, and the catches below
            // turn that into null.
            return !string.IsNullOrWhiteSpace(service.DisplayName) ? service : null;
        } catch (InvalidOperationException) {
        } catch (System.ComponentModel.Win32Exception) {
        }

        return null;
    }
}

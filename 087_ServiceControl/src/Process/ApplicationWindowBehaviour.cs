/*
 * Finds another running process with the same name as this one and lets it bring its window to the
 * foreground. Only the first such process found is used, and nothing happens when there is none.
 */
using System.Diagnostics;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace ServiceControl.Process
{
    public class ApplicationWindowBehaviour : IApplicationWindowBehaviour
    {
        public void AllowSetForegroundWindow()
        {
            var currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            var activeProcess = System.Diagnostics.Process.GetProcessesByName(currentProcess.ProcessName)
                .FirstOrDefault(process => process.Id != currentProcess.Id);

            if (activeProcess != null) NativeMethods.AllowSetForegroundWindow(activeProcess.Id);
        }
    }
}

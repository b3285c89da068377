/*
 * Looks for another running process with this process's name and, if it finds one, passes that
 * process's id to NativeMethods.AllowSetForegroundWindow.
 */
using System.Diagnostics;
using System.Linq;

namespace Admin.Process
{
	public class ApplicationWindowBehaviour : IApplicationWindowBehaviour
	{
		public void AllowSetForegroundWindow()
		{
			var currentProcess = System.Diagnostics.Process.GetCurrentProcess();

			// Skipping the current process's id leaves only other instances; if several match, the
			// first one returned is used.
			var runningProcess = System.Diagnostics.Process
				.GetProcessesByName(currentProcess.ProcessName)
				.FirstOrDefault(process => process.Id != currentProcess.Id);

			if (runningProcess != null)
			{
				NativeMethods.AllowSetForegroundWindow(runningProcess.Id);
			}
		}
	}
}

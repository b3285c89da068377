using System;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.Util.Wrappers
{
    /// <summary>
    /// The installer session as the PostgreSQL actions use it: deferred-action data, log and processes.
    /// </summary>
    public interface ISessionWrapper
    {
        CustomActionData CustomActionData { get; }

        void WriteLog(string msg);

        bool TryRunProcess(string filePath, string arguments = null, TimeSpan? waitForExitTimeout = null,
            bool captureOutput = false, bool focusWindow = false);
    }
}

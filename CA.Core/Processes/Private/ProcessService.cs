namespace CA.Core.Processes.Private
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using Telvonex.Core.Logging;

    internal class ProcessService : IProcessService
    {
        public bool TryOpen(Uri address)
        {
            try
            {
                using (Process.Start(new ProcessStartInfo(address.AbsoluteUri) { UseShellExecute = true }))
                {
                    return true;
                }
            }
            catch (Exception e) when (e is Win32Exception || e is InvalidOperationException)
            {
                Log.Warn("Could not open {0}: {1}", address, e.Message);
                return false;
            }
        }

        public bool TryStartProcess(IProcessWrapper process)
        {
            try
            {
                return process.Start();
            }
            catch (Exception e) when (e is Win32Exception || e is InvalidOperationException)
            {
                Log.Warn("Could not start {0}: {1}", process.StartInfo.FileName, e.Message);
                return false;
            }
        }
    }
}

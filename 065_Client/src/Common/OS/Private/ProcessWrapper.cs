/*
 * Starts a process from caller-supplied start info without waiting for it, and logs a launch
 * failure reported as Win32Exception instead of throwing it.
 */
using System.ComponentModel;
using System.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Client.Common.OS.Private
{
    /// <summary>
    ///     Wrapper for the <see cref="Process" /> type, to allow for testing.
    /// </summary>
    internal class ProcessWrapper : IProcess
    {
        /// <inheritdoc />
        public void Start(ProcessStartInfo startInfo)
        {
            Parameter.RequiresNotNull(startInfo);

            // Disposing the Process object releases its resources only; the started process keeps
            // running.
            using (var process = new Process())
            {
                process.StartInfo = startInfo;

                try
                {
                    process.Start();
                }
                catch (Win32Exception ex)
                {
                    // Only Win32Exception is caught; other exceptions from Start reach the caller.
                    Log.Warn($"Failed to start process: {ex}");
                }
            }
        }
    }
}

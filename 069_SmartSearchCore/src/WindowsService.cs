/*
 * Controls the Windows service by running the service executable with a verb argument and reading
 * its output. InvokeService is the only place a process is started. It waits up to 16 seconds,
 * treats any standard error text as failure, and reports every problem as a ServiceException.
 * Uninstall stops a running service before sending its verb.
 */
namespace SmartSearchCore
{
    using System.Diagnostics;

    public class WindowsService : IWindowsService
    {
        private ILogger<WindowsService> logger;

        public WindowsService(ILogger<WindowsService> logger)
        {
            this.logger = logger;
        }

        public bool IsRunning()
        {
            var result = InvokeService("status")?.ToLower().Trim();
            logger.LogDebug("Status: " + result);
            // Returns true only when the trimmed, lower-cased output is exactly "started".
            return result == "started";
        }

        public void Start()
        {
            InvokeService("start");
        }

        public void Stop()
        {
            InvokeService("stopwait");
        }

        public void Install()
        {
            InvokeService("install");
        }

        public void Uninstall()
        {
            // A failed status check or stop is logged, and the uninstall is still attempted. Only
            // a failure of that final call propagates.
            try
            {
                if (IsRunning())
                {
                    Stop();
                }
            }
            catch (System.Exception e)
            {
                logger.LogWarning($"Failed to stop before uninstall: {e}");
            }
            InvokeService("uninstall");
        }

        private string InvokeService(string arguments)
        {
            var info = new ProcessStartInfo
            {
                FileName = Constants.PluginServiceFileName,
                Arguments = arguments,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                ErrorDialog = false,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };

            logger.LogDebug($"Invoke '{info.FileName} {info.Arguments}'");

            using (var process = new Process())
            {
                try
                {
                    process.StartInfo = info;
                    process.Start();
                    // The wait is 16000 ms. On timeout the process is killed, and the
                    // ServiceException thrown is caught below and wrapped again.
                    process.WaitForExit(16000);

                    if (!process.HasExited)
                    {
                        process.Kill();
                        throw new ServiceException($"Invoke '{info.FileName}' timeout");
                    }

                    var output = process.StandardOutput.ReadToEnd();
                    var error = process.StandardError.ReadToEnd();
                    // A process that writes only whitespace to standard error still counts as
                    // success.
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        throw new ServiceException($"Invoke '{info.FileName}' error: {error}");
                    }
                    return output;
                }
                catch (System.Exception e)
                {
                    var s = $"Invoke '{info.FileName}' failed: {e}";
                    logger.LogError(s);
                    // Every failure, including a failed start and the ServiceExceptions thrown
                    // above, is logged and rethrown as a new ServiceException holding the
                    // original.
                    throw new ServiceException(s, e);
                }
            }
        }
    }
}

/*
 * Launches external programs through one private TryRunProcess that both public wrappers call: a
 * normal launch and an elevated shell launch. Exceptions accepted by IsNotFatal are logged and
 * turned into false. Given a timeout, the call waits and treats a timeout or a nonzero exit as
 * failure; without one, it returns true once the process has started. The focus helpers search the
 * started process, and then its children found through WMI, for a window to bring forward.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.Util
{
    internal static class ProcessUtil
    {
        public static bool TryRunProcess(this Session session, string filePath, string arguments = null, TimeSpan? waitForExitTimeout = null, bool captureOutput = false, bool focusWindow = false)
        {
            return TryRunProcess(session, filePath, arguments, waitForExitTimeout, captureOutput, focusWindow, false);
        }

        public static bool TryRunProcessAsAdmin(this Session session, string filePath, string arguments = null, TimeSpan? waitForExitTimeout = null, bool focusWindow = false)
        {
            return TryRunProcess(session, filePath, arguments, waitForExitTimeout, false, focusWindow, true);
        }

        private static bool TryRunProcess(this Session session, string filePath, string arguments, TimeSpan? waitForExitTimeout, bool captureOutput, bool focusWindow, bool runAsAdmin)
        {
            // Redirecting output requires UseShellExecute to be false, and the elevated "runas"
            // launch requires it to be true. Capture is therefore turned off for admin runs even
            // when it is requested.
            var hasOutputWriter = captureOutput && !runAsAdmin;
            using var process = new Process();
            DataReceivedEventHandler dataReceivedEventHandler = null;
            try
            {
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = filePath,
                    Arguments = arguments ?? string.Empty,
                    RedirectStandardOutput = hasOutputWriter,
                    RedirectStandardError = hasOutputWriter,
                    UseShellExecute = runAsAdmin,
                    Verb = runAsAdmin ? "runas" : string.Empty,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                if (hasOutputWriter)
                {
                    dataReceivedEventHandler = (sender, args) =>
                    {
                        // A null Data value marks the end of a stream, and it is skipped.
                        if (args.Data != null)
                        {
                            session.WriteLog(args.Data);
                        }
                    };
                    process.OutputDataReceived += dataReceivedEventHandler;
                    process.ErrorDataReceived += dataReceivedEventHandler;
                }
                session.WriteLog($"Executing '{filePath}' with arguments '{arguments}'");
                process.Start();
                if (hasOutputWriter)
                {
                    // Asynchronous reading can only begin after Start. Once begun, it drains both
                    // pipes so the child does not block on a full buffer.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                }

                if (focusWindow)
                {
                    try
                    {
                        // A focus failure is logged and swallowed, so it never changes the result.
                        process.FocusWindow();
                    }
                    catch (Exception exception)
                    {
                        session.WriteLog($"Failed to set focus on window: '{filePath} {arguments}'");
                        session.WriteLog(exception.ToString());
                    }
                }

                if (waitForExitTimeout.HasValue)
                {
                    // On timeout the process is killed and false is returned. The exit code is
                    // checked only after the wait has completed.
                    if (!process.WaitForExit((int)waitForExitTimeout.Value.TotalMilliseconds))
                    {
                        session.WriteLog($"Process timed out after {waitForExitTimeout.Value}: '{filePath} {arguments}'");
                        process.Kill();
                        return false;
                    }

                    if (process.ExitCode != 0)
                    {
                        session.WriteLog($"Process exited with exit code {process.ExitCode}: '{filePath} {arguments}'");
                        return false;
                    }

                }

                // Without a timeout, control reaches this line right after start, and true is
                // returned without knowing the exit code.
                session.WriteLog($"Process exited successfully: '{filePath} {arguments}'");

                return true;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                session.WriteLog($"Failed to execute process: '{filePath} {arguments}'");
                session.WriteLog(exception.ToString());

                return false;
            }
            finally
            {
                // The handlers are detached whichever path the method takes, so later output
                // events no longer write to the session.
                if (hasOutputWriter)
                {
                    process.OutputDataReceived -= dataReceivedEventHandler;
                    process.ErrorDataReceived -= dataReceivedEventHandler;
                }
            }
        }

        private static readonly TimeSpan WaitForInputIdleTimeout = TimeSpan.FromSeconds(2);

        private static void FocusWindow(this Process process)
        {
            // Waits up to two seconds for the process to become idle. If it does and it has a main
            // window, that window is focused; otherwise its children are searched.
            // WaitForInputIdle throws for a process without a message loop, and the caller's catch
            // logs that.
            if (process.WaitForInputIdle((int)WaitForInputIdleTimeout.TotalMilliseconds) && process.MainWindowHandle != IntPtr.Zero)
            {
                FocusWindow(process.MainWindowHandle);
            }
            else
            {
                FocusWindow(process.GetChildProcesses());
            }
        }

        /// <summary>
        /// Searches depth-first, trying each process's own window before its children, and stops at
        /// the first window it focuses. Returns whether any window was focused.
        /// </summary>
        private static bool FocusWindow(this IEnumerable<Process> processes)
        {
            foreach (var process in processes)
            {
                if (process.MainWindowHandle != IntPtr.Zero)
                {
                    FocusWindow(process.MainWindowHandle);
                    return true;
                }

                if (FocusWindow(process.GetChildProcesses()))
                {
                    return true;
                }
            }

            return false;
        }

        private static void FocusWindow(this IntPtr windowHandle)
        {
            NativeMethods.ShowWindow(windowHandle, NativeMethods.WindowShowStyle.ShowMinimized);
            NativeMethods.ShowWindow(windowHandle, NativeMethods.WindowShowStyle.ShowNormal);
            NativeMethods.SetForegroundWindow(windowHandle);
        }

        private static IEnumerable<Process> GetChildProcesses(this Process process)
        {
            // The query runs lazily, when enumeration starts. Each child Process is disposed when
            // the enumeration moves on to the next one.
            using var searcher = new ManagementObjectSearcher(
                $"SELECT * FROM Win32_Process WHERE ParentProcessID = {process.Id}");
            foreach (var processId in searcher.Get().Cast<ManagementObject>().Select(mo => Convert.ToInt32(mo["ProcessID"], CultureInfo.InvariantCulture)))
            {
                using var childProcess = Process.GetProcessById(processId);
                yield return childProcess;
            }
        }
    }
}

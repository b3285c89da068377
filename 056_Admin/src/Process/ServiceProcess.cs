/*
 * Runs an executable from the application's startup folder, with a hidden window, on a thread-pool
 * thread and reports the outcome through a callback. Start checks its inputs and queues
 * StartDelegate with the delegate's BeginInvoke. StartDelegate waits for the process to exit and
 * treats exit code 0 as success. StartCallback completes the call with EndInvoke and passes the
 * result to the caller's handler.
 */
using Telvonex.Core.Logging;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Messaging;
using WinForms = System.Windows.Forms;

namespace Admin.Process
{
    internal static class ServiceProcess
    {
        /// <summary>
        /// Win32 native error code for a canceled operation; StartDelegate returns null for it
        /// instead of a failed result.
        /// </summary>
        private static readonly int ErrorCanceled = 1223;

        public static void Start(string filePath, string args, EventHandler<ServiceProcessEventArgs> callback)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            Log.Debug("Start: {0} {1}", filePath, args);
            var startMethod = new ProcessDelegate(StartDelegate);
            // The caller's callback travels as the async state so StartCallback can retrieve it;
            // Start itself returns immediately.
            startMethod.BeginInvoke(filePath, args, StartCallback, callback);
        }

        private static ProcessResult StartDelegate(string filePath, string args)
        {
            try
            {
                var service = GetProcess(filePath, args);
                service.Start();
                // Blocks the pool thread until the child process exits, so the callback always
                // reflects the finished process.
                service.WaitForExit();
                return new ProcessResult(IsProcessSuccessful(service));
            }
            catch (Win32Exception e)
            {
                Log.Error("Starting process communicating with service failed. {0}", e);

                if (e.NativeErrorCode == ErrorCanceled)
                {
                    // Null lets callbacks tell a canceled launch apart from a failed one, so
                    // readers of ServiceProcessEventArgs.ProcessResult must handle null.
                    return null;
                }
            }

            return new ProcessResult(false);
        }

        private static System.Diagnostics.Process GetProcess(string filePath, string args)
        {
            var startInfo = new ProcessStartInfo
                            {
                                FileName = Path.Combine(WinForms.Application.StartupPath, filePath),
                                Arguments = args,
                                WindowStyle = ProcessWindowStyle.Hidden
                            };

            return new System.Diagnostics.Process { StartInfo = startInfo };
        }

        private static bool IsProcessSuccessful(System.Diagnostics.Process process)
        {
            return process.ExitCode == 0;
        }

        private static void StartCallback(IAsyncResult asyncResult)
        {
            var result = (AsyncResult)asyncResult;
            var startDelegate = (ProcessDelegate)result.AsyncDelegate;
            var callback = asyncResult.AsyncState as EventHandler<ServiceProcessEventArgs>;
            // EndInvoke retrieves the return value; the callback then runs on the pool thread with
            // a null sender, so UI work in it has to be dispatched.
            var processResult = startDelegate.EndInvoke(asyncResult);
            if (callback != null)
            {
                callback(null, new ServiceProcessEventArgs(processResult));
            }
        }

        private delegate ProcessResult ProcessDelegate(string fileName, string args);
    }
}

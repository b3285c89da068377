/*
 * Installs a setup executable, either through a separate service process or locally when that
 * service can't be used. Run checks the file's signature, sends an "INSTALL: path;arguments"
 * request through Communication and parses the expected "EXITCODE: n" reply into an integer. If
 * the service times out, fails, or answers with a signature error, the same request is handled in
 * this process without a second check. Start runs a background loop that serves incoming requests
 * until Stop cancels the shared token source. Requests served by that loop lock the file and
 * verify its signature again before launching it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ClientService.Private
{
    internal sealed class ClientInstaller : IClientInstaller
    {
        private static readonly string InstallRequest = "INSTALL: ";
        private static readonly string ExitCodeResponse = "EXITCODE: ";
        private static readonly string ErrorResponse = "ERROR: ";
        /// <summary>
        /// The concatenation leaves two spaces before "SIGNATURE:", but replies are built and
        /// matched with this same constant, so matching still works.
        /// </summary>
        private static readonly string ErrorSignatureResponse = ErrorResponse + " SIGNATURE: ";

        private readonly Communication communication;
        /// <summary>
        /// Start replaces this source with a new one, so Stop and Dispose act on the source created
        /// by the latest Start.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        public ClientInstaller()
        {
            this.communication = new Communication();
        }

        public int Run(string filePath, string arguments)
        {
            // HandleRequest splits at the first semicolon, so "INSTALL: C:\a.exe;/q /x" yields the
            // path C:\a.exe and the arguments "/q /x".
            var request = InstallRequest + filePath + ";" + arguments;
            Log.Debug("Request: " + request);

            // An unsigned file throws here, before the service is contacted.
            if (!FileSignature.IsValidSignature(filePath))
            {
                Log.Error("File signature is not valid: " + filePath);
                throw new InvalidOperationException("File signature is not valid: " + filePath);
            }

            var response = this.SendRequest(request);

            Log.Debug($"Response: '{response}'");
            // For "EXITCODE: 3", ParseData yields "3" and the result is 3. Any other reply,
            // including ERROR replies, becomes a FormatException carrying the raw text.
            if (IsDataType(response, ExitCodeResponse))
            {
                return int.Parse(ParseData(response, ExitCodeResponse), CultureInfo.InvariantCulture);
            }

            throw new FormatException(response);
        }

        public void SetLogAction(Action<string> logAction)
        {
            Log.SetLogAction(logAction);
        }

        public void Dispose()
        {
            this.cts.Dispose();
        }

        internal void Start()
        {
            Log.Debug("Starting client service");
            this.cts = new CancellationTokenSource();
            Task.Run(() => this.RunService(this.cts.Token));
        }

        internal void Stop()
        {
            try
            {
                Log.Debug("Stopping client service");
                this.cts?.Cancel();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to stop: " + e);
            }
        }

        private string SendRequest(string request)
        {
            try
            {
                var response = this.communication.SendRequest(request);
                // Only a signature error falls through to local handling. Any other reply,
                // including other ERROR replies, is returned as it is.
                if (!IsDataType(response, ErrorSignatureResponse))
                {
                    return response;
                }
            }
            catch (TimeoutException)
            {
                Log.Debug("Could not contact the client service");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to send requests to service, " + e.Message);
            }

            Log.Debug("Handling request within client process without requiring admin rights");
            // Local handling skips the lock and the second signature check and relies on the check
            // already made in Run.
            return HandleRequest(request, shouldVerifyFile: false);
        }

        private void RunService(CancellationToken ct)
        {
            try
            {
                Log.Debug("Client Service starting");
                while (!ct.IsCancellationRequested)
                {
                    // Each call serves requests through the callback, and a null request is
                    // answered with an empty string. An exception leaves the loop for good, so the
                    // service stays down until Start is called again.
                    this.communication.HandleRequest(
                        (request) => request != null ? HandleRequest(request) : string.Empty, ct);
                }
                
                Log.Debug("Client service closed normal");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to read requests, " + e);
            }

            Log.Debug("Client service closed");
        }

        private static string HandleRequest(string request, bool shouldVerifyFile = true)
        {
            try
            {
                if (!IsDataType(request, InstallRequest))
                {
                    return ErrorResponse + "Unknown request " + request;
                }

                var data = ParseData(request, InstallRequest);
                // Without a semicolon, IndexOf returns -1 and Substring throws, which the catch
                // below turns into an ERROR reply.
                var pipe = data.IndexOf(";", StringComparison.Ordinal);
                var setupPath = data.Substring(0, pipe);
                var arguments = data.Substring(pipe + 1);

                if (!shouldVerifyFile)
                {
                    return RunProcess(setupPath, arguments);
                }

                // Keep the file open without write or delete sharing so that it cannot be
                // replaced between the signature check and the end of the installation.
                using (new FileStream(setupPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The signature is checked inside the using block, so the file stays locked
                    // until RunProcess returns.
                    if (!FileSignature.IsValidSignature(setupPath))
                    {
                        return ErrorSignatureResponse +
                               "Signature failed to be verified " + setupPath;
                    }

                    return RunProcess(setupPath, arguments);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return ErrorResponse + e.Message;
            }
        }

        private static string RunProcess(string setupPath, string arguments)
        {
            try
            {
                Log.Debug("Install path: " + setupPath);
                Log.Debug("Install args: " + arguments);
                
                var exitCode = StartProcess(setupPath, arguments);
                
                Log.Debug("Exit code: " + exitCode);
                // Produces a reply such as "EXITCODE: 0", which Run parses back into an integer.
                return ExitCodeResponse + exitCode;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return ErrorResponse + e.Message;
            }
        }

        private static int StartProcess(string setupPath, string arguments)
        {
            // Blocks the calling thread until the installer exits. A null process is treated as a
            // failure to start.
            using (var process = Process.Start(setupPath, arguments))
            {
                if (process == null)
                {
                    throw new FormatException("Failed to start process " + setupPath);
                }

                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// The prefix match ignores case. Null or whitespace text never matches.
        /// </summary>
        private static bool IsDataType(string text, string dataType) =>
            !string.IsNullOrWhiteSpace(text) &&
            text.StartsWith(dataType, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Callers check the prefix with IsDataType first, so the substring starts just past it.
        /// </summary>
        private static string ParseData(string text, string dataType) => text.Substring(dataType.Length);
    }
}
